/*
 * Shows a popup that borrows the shop screen's live-op element. Show has the element
 * PrepareForPopup under liveopParent, and Hide, which the close button calls, has it restore
 * itself before hiding. HideCanvas drops the reference without restoring.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasScreenLiveOp : MonoBehaviour {

	public static CanvasScreenLiveOp Instance;

	public Button closeButton;

	public Transform liveopParent;

	Transform	_myTransform;
	GameObject	_myGO;

	LiveOpElementGUI liveOpElementGUI;

	void Awake () {
		Instance=this;
		_myTransform = this.transform;
		_myGO = this.gameObject;
	}

	void Start () {
		_myGO.SetActive(false);
		closeButton.onClick.AddListener(Hide);
	}

	public void Show ()
	{
		liveOpElementGUI = CanvasScreenShop_script.Instance.GetLiveOpGUI();
		liveOpElementGUI.PrepareForPopup(liveopParent);

		_myGO.SetActive(true);
	}

	public void HideCanvas ()
	{
		liveOpElementGUI = null;
		_myGO.SetActive(false);
	}

	public void Hide ()
	{
		// liveOpElementGUI is only set by Show, so Hide needs Show to have run first.
		liveOpElementGUI.RestoreLiveOpFromPopup();
		HideCanvas();
	}

	public bool IsActive ()
	{
		return _myGO.activeSelf;
	}

}
