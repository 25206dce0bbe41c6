/*
 * Shows one event card in a list. It switches between an active panel (prizes, countdown, progress
 * bar and join buttons) and a coming-soon panel with a countdown to the next event. FillData binds
 * the card to an event id and reads event data from EventController and saved state from PData.
 * The owner then calls EventActive, and calls Refresh to move the clocks and the bar. The button
 * handlers update PData and load the event level, going through a diamond payment first for a
 * premium event. A backend event keeps the player count up to date.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class EventLevelGUI : MonoBehaviour 
{
	private Transform _myTransform;			
	private GameObject _myGO;					

	private Image _myEventBackgroundImage;
	
	private Image _imgBorder;
	
	private Button _btnJoinEventButton;			
	
	private Button _btnEnterEventButton;		
	
	private Button _btnJoinPremiumEventButton;	
	
	private Text _txtComingSoon;					
	
	private Text _txtClockComingSoon;
	
	private Text _txtJoinFreeButton;
	
	private Text _txtJoinButton;			
	
	private Text _txtEnterButton;			
	
	private Text _txtEventPrice;
	
	private Text _txtClock;
	
	private Text _txtFirstPosition; 

	private Text _txtSecondPosition; 
	
	private Text _txtThirdPosition; 

	private Text _txtFirstPrize; 
	
	private Text _txtSecondPrize; 

	private Text _txtThirdPrize; 

	private Text _txtTotalPlayers; 
	
	private Text _txtTotalPlayersAmount; 
	
	private GameObject _goComingSoon;		
	
	private GameObject _goActive;			

	/// <summary>
	/// True while the Active panel is shown and false for the coming-soon panel. Only EventActive
	/// sets it, and Refresh uses it to pick its branch.
	/// </summary>
	private bool _bIsEventActive;
	
	/// <summary>
	/// Key into PData.EventLevels and EventController's per-event dictionaries. FillData sets it,
	/// so FillData must run before Refresh or any button press.
	/// </summary>
	private string _levelID;

	private MainController _MainController;

	/// <summary>
	/// Reciprocal of the event's length in seconds. Multiplying it by the seconds elapsed gives the
	/// 0-to-1 fill for the bar.
	/// </summary>
	private double _fillAmountValue;

	private double _sliderMaxValue;

	private Image _myProgressBarImage;

	/// <summary>
	/// Every child is found by a fixed hierarchy path. If a listed child is renamed or moved, Find
	/// returns null and the GetComponent call throws. The subscription added here is removed in
	/// OnDestroy, so the two must stay paired.
	/// </summary>
	private void Awake()
	{
		_myTransform = transform;
		_myGO = gameObject;
		
		_myEventBackgroundImage = _myTransform.Find("EventImageMask/EventImageBackground").GetComponent<Image>();
		_imgBorder = _myTransform.Find("EventImageBorder").GetComponent<Image>();
		_btnJoinEventButton = _myTransform.Find("Active/Buttons/btnJoin").GetComponent<Button>();
		_btnEnterEventButton = _myTransform.Find("Active/Buttons/btnEnter").GetComponent<Button>();
		_btnJoinPremiumEventButton = _myTransform.Find("Active/Buttons/btnJoinPremium").GetComponent<Button>();
		_txtJoinFreeButton = _myTransform.Find("Active/Buttons/btnJoin/txtJoinFree").GetComponent<Text>();
		_txtJoinButton = _myTransform.Find("Active/Buttons/btnJoinPremium/txtJoin").GetComponent<Text>();
		_txtEnterButton = _myTransform.Find("Active/Buttons/btnEnter/txtEnter").GetComponent<Text>();
		_txtEventPrice = _myTransform.Find("Active/Buttons/btnJoinPremium/EventPrice/txtEventPrice").GetComponent<Text>();
		_txtClock = _myTransform.Find("Active/ProgressBar/txtClock").GetComponent<Text>();
		_txtFirstPosition = _myTransform.Find("Active/RewardsPanel/Prizes/1stPrize/DescriptionText").GetComponent<Text>();
		_txtSecondPosition = _myTransform.Find("Active/RewardsPanel/Prizes/2ndPrize/DescriptionText").GetComponent<Text>();
		_txtThirdPosition = _myTransform.Find("Active/RewardsPanel/Prizes/3rdPrize/DescriptionText").GetComponent<Text>();
		_txtFirstPrize = _myTransform.Find("Active/RewardsPanel/Prizes/1stPrize/Prize/RewardValue").GetComponent<Text>();
		_txtSecondPrize = _myTransform.Find("Active/RewardsPanel/Prizes/2ndPrize/Prize/RewardValue").GetComponent<Text>();
		_txtThirdPrize = _myTransform.Find("Active/RewardsPanel/Prizes/3rdPrize/Prize/RewardValue").GetComponent<Text>();
		_txtTotalPlayers = _myTransform.Find("Active/TotalPlayers/txtPlayers").GetComponent<Text>();
		_txtTotalPlayersAmount = _myTransform.Find("Active/TotalPlayers/txtPlayersAmount").GetComponent<Text>();
		
		_txtClockComingSoon = _myTransform.Find("ComingSoon/Clock/ClockText").GetComponent<Text>();
		_txtComingSoon = _myTransform.Find("ComingSoon/txtComingSoon").GetComponent<Text>();

		_myProgressBarImage = _myTransform.Find("Active/ProgressBar/BackgroundSlider/Slider").GetComponent<Image>();
		
		_goComingSoon = _myTransform.Find("ComingSoon").gameObject;
		_goActive = _myTransform.Find("Active").gameObject;

		_bIsEventActive = false;

		BackEndManager.onGetRankTotalPlayers += OnEventTotalPlayers;
	}
	
	void Start()
	{
		// _MainController is assigned only here. FillData, Refresh and the button handlers all
		// read it, so they depend on Start having run.
		_MainController = MainController.instance;	


		_txtJoinFreeButton.text = new StringBuilder().Append(Language.GetText("WORD_JOIN")).Append(" ").Append(Language.GetText("WORD_FREE")).ToString();
		_txtJoinButton.text = Language.GetText("WORD_JOIN");		
		_txtEnterButton.text = Language.GetText("WORD_ENTER");
		_txtFirstPosition.text = new StringBuilder().Append(Language.GetText("EVENT_RANKING_1ST_PRICE_POSITIONS")).Append(" ").Append(Language.GetText("WORD_POSITION")).ToString();
		_txtSecondPosition.text = new StringBuilder().Append(Language.GetText("EVENT_RANKING_2ND_PRICE_POSITIONS")).Append(" ").Append(Language.GetText("WORD_POSITION")).ToString();
		_txtThirdPosition.text = new StringBuilder().Append(Language.GetText("EVENT_RANKING_3RD_PRICE_POSITIONS")).Append(" ").Append(Language.GetText("WORD_POSITION")).ToString();
		_txtComingSoon.text = Language.GetText("NEXTEVENT_COMINGSOON");
		_txtTotalPlayers.text = new StringBuilder().Append(Language.GetText("PLAYERS")).Append(":").ToString();
		
		// Join Event Button - add listener
		_btnJoinEventButton.onClick.AddListener(delegate {
			JoinEventAction();
		});
		
		_btnEnterEventButton.onClick.AddListener(delegate
		                                           {
			JoinEventAction();
		});
		
		_btnJoinPremiumEventButton.onClick.AddListener(delegate
		                                               {
			JoinEventAction(true);
		});
		
		// Passing false hides the card without moving it in the sibling order. EventActive shows
		// it again later.
		Hide(false);
	}
	
	/// <summary>
	/// The event is marked started before anything loads, so SetEnterButtons afterwards shows Enter
	/// instead of Join. A free join stops the account data refresh and loads the event level at
	/// once. A premium join goes through the diamond check first.
	/// </summary>
	private void JoinEventAction(bool isPremium = false)
	{
		if (!_MainController.PData.EventLevels[_levelID].EventStarted){
			_MainController.PData.EventLevels[_levelID].EventStarted = true;
		}

		if (!isPremium)	
		{
			AccountManager_Script.instance.CancelRefreshData();
			_MainController.LoadLevel(Renmera_script.LEVELS.EVENT, _levelID);
		}
		else
		{
			if (_MainController.PData.Profile.userdata.diamonds >= EventController.instance.currentLevelsEvent[_levelID].EventData.premiumprice){
				CanvasScreenConfirm_script.Instance.Show(Language.GetText("JOIN_PREMIUM_EVENT"), delegate(object obj) {
					AccountManager_Script.instance.CancelRefreshData();
					// Diamonds are deducted locally only after the player confirms. PremiumPaid
					// plus SetPremiumEvent(false) replace the premium button with Join or Enter
					// before the level loads.
					_MainController.PData.Profile.userdata.diamonds -= EventController.instance.currentLevelsEvent[_levelID].EventData.premiumprice;
					CanvasScreenCanvas_script.Instance.RefreshDiamondsAndBoosters();
					_MainController.PData.EventLevels[_levelID].PremiumPaid = true;
					// Update Premium Event
					SetPremiumEvent(false);
					_MainController.LoadLevel(Renmera_script.LEVELS.EVENT, _levelID);
				});
			}
			else{
				// Asks the shop for a product that covers the shortfall: a price of 50 with 30
				// diamonds asks for 20. The confirm callback buys that product, and the last
				// callback hides the events screen.
				InAppPurchasesUnity.ShopItem product = ShopController.Instance.getNeededShopProduct(EventController.instance.currentLevelsEvent[_levelID].EventData.premiumprice - _MainController.PData.Profile.userdata.diamonds);
				CanvasScreenConfirmDiamonds_script.Instance.Show(new StringBuilder().Append(Language.GetText("NOT_ENOUGH_DIAMONDS")).Append("\r").Append(Language.GetText("WOULD_MORE_DIAMONDS", product.rewardNum.ToString())).Append(" ").Append(Language.GetText("POPUP_NODIAMONDS_2", product.price)).ToString(), delegate(object obj) {
					InAppPurchasesUnity.instance.BuyShopProduct(product.identifier);
				}, null, null, delegate(object obj) {
					CanvasScreenEvents_script.Instance.Hide(false);
				});
			}
		}
	}
	
	public void Show()
	{
		if (!_myGO.activeSelf)
			_myGO.SetActive(true);
	}
	
	/// <summary>
	/// Does nothing on an inactive card. By default it also moves the hidden card to the end of its
	/// parent's child order.
	/// </summary>
	public void Hide(bool toBottom = true)
	{
		if (_myGO.activeSelf)
		{
			_myGO.SetActive(false);
			if (toBottom)
				_myTransform.SetAsLastSibling();
		}
	}
	
	public void SetParent(Transform newParent)
	{
		_myTransform.SetParent(newParent);
		_myTransform.localScale = Vector3.one;
	}
	
	public bool GOIsActive()
	{
		return _myGO.activeSelf;
	}
	
	public bool IsEventActive()
	{
		return _bIsEventActive;
	}

	public void Refresh()
	{
		if (!_bIsEventActive){
			// Once the coming-soon countdown has reached zero, the card hides and asks
			// EventController to look for a new event. The countdown is still recomputed below.
			if (_MainController.PData.EventLevels[_levelID].ComingSoonNextLevelTime <= 0){
				// Hay que recalcular el siguiente
				Hide();
				EventController.instance.CheckForNewEvent();
			}
			// Wait for events
			_MainController.PData.EventLevels[_levelID].ComingSoonNextLevelTime = EventController.instance.comingSoonLevelEventTimeStamp[_levelID] - Renmera_script.GetSecondsNowFromServer();
			_txtClockComingSoon.text = Renmera_script.GetNiceTimeDays(_MainController.PData.EventLevels[_levelID].ComingSoonNextLevelTime);
		}
		else{
			// Current Event is Active so we should refresh times
			if (_MainController.PData.EventLevels[_levelID].CurrentTime <= 0)
			{
				Hide();
				// When an active event runs out and was never started, RemoveEvent marks it
				// rewarded.
				if (!_MainController.PData.EventLevels[_levelID].EventStarted){
					// Si no se empezó el evento, se puede resetear
					RemoveEvent();
				}
			}
			
			if (_MainController.InternetAvailable){
				// The clock and the bar are updated only while online, because both use server
				// time.
				_MainController.PData.EventLevels[_levelID].CurrentTime = EventController.instance.currentLevelsEvent[_levelID].dateEndTimeStamp - Renmera_script.GetSecondsNowFromServer();
				_txtClock.text = Renmera_script.GetNiceTimeDays(_MainController.PData.EventLevels[_levelID].CurrentTime);

				// Fraction of the event that has elapsed. Image.fillAmount clamps it to the range
				// 0 to 1.
				_myProgressBarImage.fillAmount = (float)(_fillAmountValue * (Renmera_script.GetSecondsNowFromServer() - EventController.instance.currentLevelsEvent[_levelID].dateInitTimeStamp));
			}else{
				_txtClock.text = "--:--:--";
			}
		}
		
	}

	/// <summary>
	/// Theme art and border colour always come from the stored ThemeID. Prizes, buttons, player
	/// count and the bar scale are filled only when EventController has a current entry for the id.
	/// That entry must have at least three rewards.
	/// </summary>
	public void FillData(string id)
	{
		_levelID = id;

		_myEventBackgroundImage.sprite = ImageBankEvent.Instance.GetImage(ImageBankEvent.ImageID.Banner, _MainController.PData.EventLevels[_levelID].ThemeID);
		_imgBorder.color = Renmera_script.EVENTS_COLORS[_MainController.PData.EventLevels[_levelID].ThemeID];
		
		// GUI Elements, _txtClock is updated on Refresh function
		if (EventController.instance.currentLevelsEvent.ContainsKey(_levelID))
		{
			_txtFirstPrize.text = new StringBuilder().Append("x").Append(EventController.instance.currentLevelsEvent[_levelID].EventData.rewards[0].value).ToString();
			_txtSecondPrize.text = new StringBuilder().Append("x").Append(EventController.instance.currentLevelsEvent[_levelID].EventData.rewards[1].value).ToString();
			_txtThirdPrize.text = new StringBuilder().Append("x").Append(EventController.instance.currentLevelsEvent[_levelID].EventData.rewards[2].value).ToString();
			
			if (!EventController.instance.currentLevelsEvent[_levelID].EventData.ispremiumevent)
				SetPremiumEvent(false);
			else
				SetPremiumEvent(true);

			_txtTotalPlayersAmount.text = _MainController.PData.EventLevels[_levelID].TotalPlayers.ToString();

			// Event length in seconds. For example, init 1000 and end 4600 give 3600, so
			// _fillAmountValue is 1/3600, and Refresh at server time 2800 fills 1800/3600 = 0.5.
			_sliderMaxValue = EventController.instance.currentLevelsEvent[_levelID].dateEndTimeStamp - EventController.instance.currentLevelsEvent[_levelID].dateInitTimeStamp;
			_fillAmountValue = (1 / (double)_sliderMaxValue);
		}
	}
	
	/// <summary>
	/// Forces the free Join button visible whatever the premium state.
	/// </summary>
	public void LevelIsNotCompleted()
	{
		_btnJoinEventButton.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Receives every event's notification and acts only on the bound id. The count shown is read
	/// from PData, not passed in.
	/// </summary>
	private void OnEventTotalPlayers(string eventID)
	{	
		if (eventID == _levelID)
		{
			_txtTotalPlayersAmount.text = _MainController.PData.EventLevels[_levelID].TotalPlayers.ToString();
		}
	}
	
	/// <summary>
	/// Only sets the EventRewarded flag; the card itself is left in place.
	/// </summary>
	private void RemoveEvent()
	{
		_MainController.PData.EventLevels[_levelID].EventRewarded = true;
	}
	
	/// <summary>
	/// A non-premium or already paid event shows Join or Enter through SetEnterButtons. An unpaid
	/// premium event shows only the priced premium button.
	/// </summary>
	private void SetPremiumEvent(bool isPremium)
	{
		if (!isPremium)
		{
			SetEnterButtons();
			_btnJoinPremiumEventButton.gameObject.SetActive(false);
		}
		else
		{
			if (!_MainController.PData.EventLevels[_levelID].PremiumPaid)
			{
				_txtEventPrice.text = EventController.instance.currentLevelsEvent[_levelID].EventData.premiumprice.ToString();
				_btnJoinEventButton.gameObject.SetActive(false);
				_btnEnterEventButton.gameObject.SetActive(false);
				_btnJoinPremiumEventButton.gameObject.SetActive(true);
			}
			else
			{
				SetEnterButtons();
				_btnJoinPremiumEventButton.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Mostramos el botón correspondiente según esté comenzado el evento o no.
	/// </summary>
	private void SetEnterButtons()
	{
		if (_MainController.PData.EventLevels[_levelID].EventStarted)
		{
			_btnJoinEventButton.gameObject.SetActive(false);
			_btnEnterEventButton.gameObject.SetActive(true);
		}
		else
		{
			_btnEnterEventButton.gameObject.SetActive(false);
			_btnJoinEventButton.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Switches between the Active and ComingSoon panels, records the mode that Refresh reads, and
	/// makes the card visible.
	/// </summary>
	public void EventActive(bool eventActive)
	{
		_goActive.SetActive(eventActive);
		_goComingSoon.SetActive(!eventActive);
		_bIsEventActive = eventActive;
		Show();
	}
	
	public void SetOrder(int order)
	{
		_myTransform.SetSiblingIndex(order);
	}
	
	void OnDestroy()
	{
		BackEndManager.onGetRankTotalPlayers -= OnEventTotalPlayers;
	}
	
}
