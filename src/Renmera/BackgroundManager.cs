using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The home level's background, twin of CSBackground (the event's): one colour for the common background
/// images per screen type, the business level's colour for the menu and the main game.
/// </summary>
public class BackgroundManager : MonoBehaviour
{
	public static BackgroundManager instance;

	[Header("Common BG Colors")]
	public Image[] imgBGCommonImages;
	[Header("Store")]
	public Color32 StoreColor;
	[Header("Video Ad")]
	public Color32 VideoAdColor;
	[Header("Events")]
	public Color32 EventsColor;
	[Header("Menu (when the business level has no colour of its own)")]
	public Color32 MenuColor;

	public enum BG_TYPE
	{
		SHOP,
		VIDEOAD,
		MENU,
		MAINGAME,
		EVENTS
	}

	private Color32 _currentBGColor;

	void Awake ()
	{
		if (instance == null) {
			instance = this;
		} else if (instance != this) {
			Destroy(gameObject);
		}
	}

	//The colour of the current business level (it changes when the empire grows)
	private Color32 GetLevelMenuColor ()
	{
		if (ImageBank.Instance != null && ImageBank.Instance.ScrollBackColors != null && MainController.instance != null) {
			int level = MainController.instance.PData.BusinessLevel;
			if (level >= 0 && level < ImageBank.Instance.ScrollBackColors.Length) {
				return ImageBank.Instance.GetScrollBackColor();
			}
		}
		return MenuColor;
	}

	public void SetBackground (BG_TYPE bgType)
	{
		Color32 newColor;
		switch (bgType) {
			case BG_TYPE.SHOP:
				newColor = StoreColor;
				break;
			case BG_TYPE.VIDEOAD:
				newColor = VideoAdColor;
				break;
			case BG_TYPE.EVENTS:
				newColor = EventsColor;
				break;
			case BG_TYPE.MENU:
			case BG_TYPE.MAINGAME:
			default:
				newColor = GetLevelMenuColor();
				break;
		}
		bool loadColors = !_currentBGColor.Equals(newColor);
		_currentBGColor = newColor;
		if (loadColors) {
			for (int i = 0, count = imgBGCommonImages.Length; i < count; i++)
				imgBGCommonImages[i].color = _currentBGColor;
		}
	}
}
