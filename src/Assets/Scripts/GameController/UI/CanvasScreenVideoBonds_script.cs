/*
 * Shows a popup that counts down to a given time while showing the available bonds. Show works
 * only while the canvas is disabled: it stores the target time, starts GameLoop once per second
 * and plays the show animation. GameLoop refreshes the bonds text and clock, and calls Hide when
 * the target time is reached. Close hides the popup and returns to the menu screen.
 */
using UnityEngine;
using UnityEngine.UI;
using RalreTro.ClientModels;

public class CanvasScreenVideoBonds_script : MonoBehaviour {
	public static CanvasScreenVideoBonds_script	Instance;

	private Transform		_myTransform;
	private GameObject		_myGO;

	private Canvas			_myCanvas;
	private Text			_myTextMessage;
	private Button			_myButtonYes;
	private Button			_myButtonNo;

	private Text			_mySellEmpireClock;

	private Text			_myTotalBonds;

	private Transform		_myImageMessage;

    private Animator _myImageMessagePopupAnimator;

	private double			_startTime,
							_now;

	void Awake(){

		Instance			= this;

		_myCanvas			= GetComponent<Canvas>();
		_myTransform		= transform;
		_myGO				= gameObject;
		_myImageMessage  	= _myTransform.Find("ImageMessage");
		_myTotalBonds 		= _myTransform.Find("ImageMessage/CentralImage/PopUpTotalBonds").GetComponent<Text>();
		_mySellEmpireClock  = _myTransform.Find("ImageMessage/Clock/AdCountDown/SellEmpireClock").GetComponent<Text>();  
		_myTextMessage	    = _myTransform.Find("ImageMessage/TextMessage").GetComponent<Text>();
		_myButtonYes	    = _myTransform.Find("ImageMessage/ButtonYes").GetComponent<Button>();
		_myButtonNo		    = _myTransform.Find("ImageMessage/ButtonNo").gameObject.GetComponent<Button>();

		// The No button both hides this popup and reopens the menu through Close.
		_myButtonNo.onClick.AddListener(()=>{ Close(); });

        _myImageMessagePopupAnimator    = _myImageMessage.GetComponent<Animator>();

    }//Awake

    //___________________________________
	public void Show(double TimeSellEmpireAvailable){
		
        // The disabled-canvas check keeps a second Show from starting another GameLoop while one
        // is already running.
        if (!_myCanvas.enabled)
        {

            _startTime = TimeSellEmpireAvailable;
            _myTextMessage.text = Language.GetText("");

            // GameLoop runs immediately, so the clock and bonds text are filled before the first
            // second passes.
            InvokeRepeating(nameof(GameLoop), 0f, 1f);

            _myImageMessagePopupAnimator.SetTrigger (Renmera_script.anim_show);
            _myCanvas.enabled  = true;
        }

	}//Show

	//____________________________________________________
	public void Close(){
        Hide();
        CanvasScreenMenu_script.Instance.Show();
	}//Close

	//___________________________________
	private void Hide(){

        // Hide cancels the loop and disables only the canvas, not the GameObject.
        CancelInvoke(nameof(GameLoop));

        _myImageMessagePopupAnimator.SetTrigger(Renmera_script.anim_hide);
        _myCanvas.enabled = false;

    }//Hide

	//___________________________________
	public bool IsActive(){
		// IsActive reports the GameObject state, which Hide does not change, so it can still
		// return true after the popup is hidden.
		return _myGO.activeSelf;
	}//IsActive

	//______________________________
	void GameLoop(){

		_now = Renmera_script.GetSecondsNow();
		_myTotalBonds.text = Language.GetText("WORD_GET") + " " + Renmera_script.niceNumber(AccountManager_Script.AvailableClients, true, true, false) + " " + Language.GetText("WORD_BONDS");

		// The countdown keeps running only while the target is ahead; at or past it, the popup
		// hides itself without reopening the menu.
		if(_startTime > _now){
			_mySellEmpireClock.text = Renmera_script.GetNiceTime(_startTime - _now);
		}else{
			Hide();
		}//if

	}//GameLoop

}//CanvasScreenVideoBonds_script
