/*
 * Shows a popup that borrows the live-op element from CSShop, moves it under liveopParent on Show,
 * and hands it back on Hide.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CSLiveOp : MonoBehaviour
{
	public static CSLiveOp Instance;

	public Button closeButton;
	public Transform liveopParent;

	Transform _myTransform;
	GameObject _myGO;

	LiveOpElementGUI liveOpElementGUI = null;

	void Awake()
	{
		Instance = this;
		_myTransform = transform;
		_myGO = gameObject;
	}

	void Start()
	{
		_myGO.SetActive(false);

		closeButton.onClick.AddListener(Hide);
	}

	public void Show()
	{
		liveOpElementGUI = CSShop.Instance.GetLiveOpGUI();
		liveOpElementGUI.PrepareForPopup(liveopParent);

		_myGO.SetActive(true);
	}

	/// <summary>
	/// Drops the reference and hides without restoring the element; Hide does the restore first.
	/// </summary>
	public void HideCanvas()
	{
		liveOpElementGUI = null;

		_myGO.SetActive(false);
	}

	/// <summary>
	/// Needs a prior Show, because liveOpElementGUI is null otherwise.
	/// </summary>
	public void Hide()
	{
		liveOpElementGUI.RestoreLiveOpFromPopup();
		HideCanvas();
	}

	public bool IsActive() { return _myGO.activeSelf; }

}
