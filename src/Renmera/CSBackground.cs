/*
 * Tints a shared set of background images with a colour chosen by screen type, and skips the
 * repaint when that colour is already applied. The level colour is read once in Awake from the
 * current event level, and MENU and MAINGAME share it.
 */
using UnityEngine;
using UnityEngine.UI;

public class CSBackground : MonoBehaviour
{
	public static CSBackground instance;

	[Header("Common BG Colors & Shine")]
	public Image[] imgBGCommonImages;
	public Image[] imgShineBackgrounds;
	[Header("Store")]
	public Color32 StoreColor;
	[Header("Video Ad")]
	public Color32 VideoAdColor;

	public enum BG_TYPE
	{
		SHOP,
		VIDEOAD,
		MENU,
		MAINGAME
	}

	private int _intShineImgsCount;
	private Transform _myTransform;
	private Color32 _currentBGColor;
	private bool _loadColors;

	private Color32 _levelMenuColor;

	void Awake ()
	{
		// The first instance stays the singleton; a later copy destroys its own GameObject.
		if (instance == null) {
			instance = this;
		} else if (instance != this) {
			Destroy(gameObject);
		}
		_intShineImgsCount = imgShineBackgrounds.Length;
		_levelMenuColor = ImageBankEvent.Instance.GetEventBgColor (EventController.instance.currentLevelsEvent [MainController.instance.levelID].EventData.jsonid);
	}

	/// <summary>
	/// Toggles every shine image together, using the count cached in Awake.
	/// </summary>
	public void EnableShineBackground (bool activate)
	{
		for (int i = 0; i < _intShineImgsCount; i++) {
			imgShineBackgrounds[i].enabled = activate;
		}
	}

	public void SetBackground (BG_TYPE bgType)
	{
		// Starts true; a case clears it only when the requested colour equals the one already
		// applied.
		_loadColors = true;
		switch (bgType) {
			case BG_TYPE.MENU:
			case BG_TYPE.MAINGAME:
				if (_currentBGColor.Equals(_levelMenuColor)) {
					_loadColors = false;
				}
				_currentBGColor = _levelMenuColor;
				break;
			case BG_TYPE.SHOP:
				if (_currentBGColor.Equals(StoreColor)) {
					_loadColors = false;
				}
				_currentBGColor = StoreColor;
				break;
			case BG_TYPE.VIDEOAD:
				if (_currentBGColor.Equals(VideoAdColor)) {
					_loadColors = false;
				}
				_currentBGColor = VideoAdColor;
				break;
		}
		if (_loadColors) {
			// Every common image receives the same colour.
			for (int i = 0, count = imgBGCommonImages.Length; i < count; i++)
				imgBGCommonImages[i].color = _currentBGColor;
		}
	}
}
