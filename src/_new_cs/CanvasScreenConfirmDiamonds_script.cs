/*
 * A popup that asks the player to confirm a diamond action, with Yes, No and Shop buttons. Show
 * sets the message, attaches new listeners that capture the given callbacks and param, then opens
 * the popup. Every button calls Hide first, and Hide strips all three buttons' listeners. That way
 * the callbacks from one Show cannot fire during a later one. Shop also closes the LiveOp screen
 * if it is open and opens the diamond section of the shop before it runs shopFunction.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class CanvasScreenConfirmDiamonds_script : MonoBehaviour {
	private GameObject _myGO;
	private Text _textMessage;
	private Button _buttonNo;
	private Button _buttonYes;
	private Text _buttonYesText;
	private Button _buttonShop;
	private Text _buttonShopText;
	
	private Transform _imageMessage;
	private Animator _imageMessagePopupAnimator;
	
	public static CanvasScreenConfirmDiamonds_script Instance;
	
	void Awake () {
		Instance = this;
		
		_myGO = this.gameObject;
		
		_imageMessage = this.transform.Find ("ImageMessage");
		_textMessage = _imageMessage.Find ("TextMessage").gameObject.GetComponent<Text> ();
		_buttonShopText = _imageMessage.Find ("ButtonShop/ButtonText").GetComponent<Text> ();
		_buttonYesText = _imageMessage.Find ("ButtonYes/ButtonText").GetComponent<Text> ();
		_buttonYes = _imageMessage.Find ("ButtonYes").gameObject.GetComponent<Button> ();
		_buttonNo = _imageMessage.Find ("ButtonNo").gameObject.GetComponent<Button> ();
		_buttonShop = _imageMessage.Find ("ButtonShop").gameObject.GetComponent<Button> ();
		
		_imageMessagePopupAnimator = _imageMessage.GetComponent<Animator>();
	}
	
	void Start () {
		_myGO.SetActive(false);
		
		_buttonYesText.text = Language.GetText ("POPUP_NODIAMONDS_GET");
		_buttonShopText.text = Language.GetText ("POPUP_NODIAMONDS_SHOP");
	}
	
	/// <summary>
	/// Unlike cancelFunction and shopFunction, confirmFunction is invoked with no null check, so
	/// callers have to pass one.
	/// </summary>
	public void Show (string message, Action<System.Object> confirmFunction, System.Object param = null, Action<System.Object> cancelFunction = null, Action<System.Object> shopFunction = null) {
		_textMessage.text = message;
		
		_buttonYes.onClick.AddListener(delegate() {
			// Hide runs before the callback, so a callback that calls Show again keeps the new
			// listeners it registers.
			Hide ();
			confirmFunction.Invoke(param);
		});
		
		_buttonNo.onClick.AddListener(delegate() {
			Hide ();
			
			if (cancelFunction != null) {
				cancelFunction.Invoke(param);
			}
		});

		_buttonShop.onClick.AddListener(delegate() {
			Hide ();

            if (CanvasScreenLiveOp.Instance.IsActive()) {
                CanvasScreenLiveOp.Instance.Hide();
            }

            CanvasScreenShop_script.Instance.ShowDiamonds ();

            if (shopFunction != null) {
                shopFunction.Invoke(param);
            }
        });
		
		_myGO.SetActive(true);
		_imageMessagePopupAnimator.SetTrigger (Renmera_script.anim_show);
	}
	
	/// <summary>
	/// Hide clears every listener, which is why Show has to add them again on each call.
	/// </summary>
	public void Hide () {
		_buttonYes.onClick.RemoveAllListeners();
		_buttonNo.onClick.RemoveAllListeners();
		_buttonShop.onClick.RemoveAllListeners();
		
		_imageMessagePopupAnimator.SetTrigger (Renmera_script.anim_hide);
		_myGO.SetActive(false);
	}
	
	public bool IsActive () {
		return _myGO.activeSelf;
	}
}
