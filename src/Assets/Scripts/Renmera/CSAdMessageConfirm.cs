/*
 * Drives the booster screen: a timed ad booster started or extended by watching a rewarded video
 * or paying diamonds, plus a paid extra multiplier. Awake caches every child widget by its
 * hierarchy path. Start binds the buttons and localized texts, then deactivates the object. Show
 * later reactivates it, picking the first-ad panel when no booster is running and the multi-ad
 * panel otherwise. The ad reward and the diamond path both end in ApplyBooster, which moves the
 * booster end time in the current event level's data and calls Show again to redraw. The confirm
 * and buy-diamonds overlays are shared, and Hide closes them before it closes the canvas.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Purchasing;

public class CSAdMessageConfirm : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake with no duplicate check, so the last instance to run Awake overwrites it.
	/// </summary>
	public static CSAdMessageConfirm Instance;

	public ParticleSystem psActivateBooster;
	public ParticleSystem psBoostMultiplier;

	/// <summary>
	/// Diamond price of one extra x2 multiplier step; it is shown in the confirm message and
	/// charged in ConfirmExtraMultiplier.
	/// </summary>
	private const int AD_x2_BOOSTER_PRICE = 15;
	/// <summary>
	/// Charged once per activation in CheckDiamondsToActivateBooster and shown on both diamond
	/// buttons.
	/// </summary>
	private const int COST_BOOSTER_IN_DIAMONDS = 3; // Precio al usar diamantes
	/// <summary>
	/// The buy-multiplier button stays visible only while ExtraMultiplierAdBooster is below this
	/// value.
	/// </summary>
	private const int AD_BOOSTER_MAX_MULTIPLIER = 502;

	private MainController _MainController;
	private GameObject _myGO;
	private Canvas _myCanvas;
	private Transform _myTransform, _trPanelBooster;
	private Text _textHours;
	private Button _buttonClose;

	private GameObject _firstAdPanel;
	private Text _textMessageFirstAd;
	private Button _buttonWatchItFirstPanel, _buttonBoosterbyDiamondFirstPanel;
	private Text _textButtonWatchIt, _txtBoosterbyDiamondAmount;

	private GameObject _multiAdPanel;
	private Text _textMessageMultitAdLine1, _textMessageMultitAdLine2, _textMessageMultitAdLine3, _textMessageMultitAdLine4;
	private Button _buttonWatchItMultiPanel, _buttonBoosterbyDiamondMultiPanel;
	private Button _buttonBuyBooster;
	private Text _txtBuyBooster, _txtBoosterbyDiamondAmountMultiPanel,_textButtonWatchItMultiPanel;

	// Confirm Panel son los mensajes que se muestran para confirmar la compra de un nuevo multiplicador x2
	private GameObject _panelConfirm;
	private Text _panelConfirmMessage;
	private Button _panelConfirmButtonYes;
	private Text _panelConfirmButtonYesText;
	private Button _panelConfirmButtonNo;
	private Text _panelConfirmButtonNoText;

	private GameObject _panelBuyDiamonds;
	private Text _panelBuyDiamondsMessage;
	private Button _panelBuyDiamondsButtonBuy;
	private Text _panelBuyDiamondsButtonBuyText;
	private Button _panelBuyDiamondsButtonShop;
	private Text _panelBuyDiamondsButtonShopText;
	private Button _panelBuyDiamondsButtonNo;

	#region MonoBehaviour Functions
	/// <summary>
	/// Each widget is resolved with Transform.Find on a fixed child path. If an object is renamed
	/// or moved in the hierarchy, Find returns null and the chained GetComponent or gameObject call
	/// throws, so these paths must match the prefab.
	/// </summary>
	void Awake ()
	{
		Instance = this;
		_myGO = this.gameObject;
		_myTransform = this.transform;
		_myCanvas = GetComponent<Canvas>();
		_textHours = _myTransform.Find("PanelBooster/Crono/TextH").GetComponent<Text>();
		_buttonClose = _myTransform.Find("ButtonClose").gameObject.GetComponent<Button>();
		_trPanelBooster = _myTransform.Find("PanelBooster");
		_firstAdPanel = _myTransform.Find("PanelBooster/FirstAdPanel").gameObject;
		_textMessageFirstAd = _myTransform.Find("PanelBooster/FirstAdPanel/FirstAdMessageText").GetComponent<Text>();
		_buttonWatchItFirstPanel = _myTransform.Find("PanelBooster/FirstAdPanel/ButtonWatchIt").GetComponent<Button>();
		_textButtonWatchIt = _myTransform.Find("PanelBooster/FirstAdPanel/ButtonWatchIt/txtFree").GetComponent<Text>();
		_buttonBoosterbyDiamondFirstPanel = _myTransform.Find("PanelBooster/FirstAdPanel/ButtonDiamonds").GetComponent<Button>();
		_txtBoosterbyDiamondAmount = _myTransform.Find("PanelBooster/FirstAdPanel/ButtonDiamonds/txtAmount").GetComponent<Text>();

		_multiAdPanel = _myTransform.Find("PanelBooster/MultiAdPanel").gameObject;
		_textMessageMultitAdLine1 = _myTransform.Find("PanelBooster/MultiAdPanel/MultiAdMessageTextLine1").GetComponent<Text>();
		_textMessageMultitAdLine2 = _myTransform.Find("PanelBooster/MultiAdPanel/MultiAdMessageTextLine2").GetComponent<Text>();
		_textMessageMultitAdLine3 = _myTransform.Find("PanelBooster/MultiAdPanel/MultiAdMessageTextLine3").GetComponent<Text>();
		_textMessageMultitAdLine4 = _myTransform.Find("PanelBooster/MultiAdPanel/MultiAdMessageTextLine4").GetComponent<Text>();
		_buttonWatchItMultiPanel = _myTransform.Find("PanelBooster/MultiAdPanel/ButtonWatchIt").GetComponent<Button>();
		_textButtonWatchItMultiPanel = _myTransform.Find("PanelBooster/MultiAdPanel/ButtonWatchIt/txtFree").GetComponent<Text>() ;
		_buttonBuyBooster = _myTransform.Find("PanelBooster/MultiAdPanel/ButtonBuyBooster").GetComponent<Button>();
		_buttonBoosterbyDiamondMultiPanel = _myTransform.Find("PanelBooster/MultiAdPanel/ButtonDiamonds").GetComponent<Button>();
		_txtBuyBooster = _myTransform.Find("PanelBooster/MultiAdPanel/ButtonBuyBooster/txtBooster").GetComponent<Text>();
		_txtBoosterbyDiamondAmountMultiPanel = _myTransform.Find("PanelBooster/MultiAdPanel/ButtonDiamonds/txtAmount").GetComponent<Text>();

		_panelConfirm = _myTransform.Find("PanelConfirm").gameObject;
		_panelConfirmMessage = _myTransform.Find("PanelConfirm/ImageMessage/TextMessage").GetComponent<Text>();
		_panelConfirmButtonYes = _myTransform.Find("PanelConfirm/ImageMessage/ButtonYes").GetComponent<Button>();
		_panelConfirmButtonYesText = _myTransform.Find("PanelConfirm/ImageMessage/ButtonYes/Text").GetComponent<Text>();
		_panelConfirmButtonNo = _myTransform.Find("PanelConfirm/ImageMessage/ButtonNo").GetComponent<Button>();
		_panelConfirmButtonNoText = _myTransform.Find("PanelConfirm/ImageMessage/ButtonNo/Text").GetComponent<Text>();

		_panelBuyDiamonds = _myTransform.Find("PanelBuyDiamonds").gameObject;
		_panelBuyDiamondsMessage = _myTransform.Find("PanelBuyDiamonds/ImageMessage/TextMessage").GetComponent<Text>();
		_panelBuyDiamondsButtonBuy = _myTransform.Find("PanelBuyDiamonds/ImageMessage/ButtonBuy").GetComponent<Button>();
		_panelBuyDiamondsButtonBuyText = _myTransform.Find("PanelBuyDiamonds/ImageMessage/ButtonBuy/Text").GetComponent<Text>();
		_panelBuyDiamondsButtonShop = _myTransform.Find("PanelBuyDiamonds/ImageMessage/ButtonShop").GetComponent<Button>();
		_panelBuyDiamondsButtonShopText = _myTransform.Find("PanelBuyDiamonds/ImageMessage/ButtonShop/Text").GetComponent<Text>();
		_panelBuyDiamondsButtonNo = _myTransform.Find("PanelBuyDiamonds/ImageMessage/ButtonNo").GetComponent<Button>();
	}

	/// <summary>
	/// Runs once after Awake while the object is still active. It ends by deactivating the object,
	/// so the screen stays hidden until Show is called.
	/// </summary>
	void Start ()
	{
		_MainController = MainController.instance;

		// CHANGE FOR 4:3 RATIO
		switch (_MainController.CurrentAspectRatio) {
			// Only the "43" aspect ratio string scales the booster panel; any other value keeps
			// the prefab scale.
			case "43": _trPanelBooster.transform.localScale = new Vector3(0.706f, 0.706f, 1f); break;
			default: break;
		}
		// END OF CHANGE FOR 4:3 RATIO

		_buttonWatchItFirstPanel.onClick.AddListener(() => ShowReward());
		_buttonWatchItMultiPanel.onClick.AddListener(() => ShowReward());
		_buttonClose.onClick.AddListener(() => Hide());
		// This button only opens the confirm overlay; diamonds are charged later in
		// ConfirmExtraMultiplier.
		_buttonBuyBooster.onClick.AddListener(() => _panelConfirm.SetActive(true));

		// Diamonds options buttons
		_buttonBoosterbyDiamondFirstPanel.onClick.AddListener(() => { CheckDiamondsToActivateBooster(); });
		_buttonBoosterbyDiamondMultiPanel.onClick.AddListener(() => { CheckDiamondsToActivateBooster(); });

		// CONFIRM PANEL STUFF
		// Panels texts
		_panelConfirmMessage.text = Language.GetText("AD_ADD_EXTRA_MULTIPLIER", AD_x2_BOOSTER_PRICE.ToString());
		_panelConfirmButtonYesText.text = Language.GetText("WORD_YES");
		_panelConfirmButtonNoText.text = Language.GetText("BUTTON_NO");

		// Panels assign Buttons
		_panelConfirmButtonYes.onClick.AddListener(() => { ConfirmExtraMultiplier(true); });
		_panelConfirmButtonNo.onClick.AddListener(() => { ConfirmExtraMultiplier(false); });

		// Text Booster Buttons
		_textButtonWatchIt.text = Language.GetText("WATCH_IT");
		_textButtonWatchIt.text = Language.GetText("FREE");
		_textButtonWatchItMultiPanel.text = Language.GetText("FREE");

		// Textos Comprar con Diamantes
		_txtBoosterbyDiamondAmount.text = COST_BOOSTER_IN_DIAMONDS.ToString();
		_txtBoosterbyDiamondAmountMultiPanel.text = COST_BOOSTER_IN_DIAMONDS.ToString();

		// Textos Panel Comprar diamantes
		_panelBuyDiamondsButtonBuyText.text = Language.GetText("POPUP_NODIAMONDS_GET");
		_panelBuyDiamondsButtonShopText.text = Language.GetText("POPUP_NODIAMONDS_SHOP");
		// CloseCanvas ends by calling CSMain.Show, so CSMain.Hide has to run after it for the shop
		// to open with the main screen hidden.
		_panelBuyDiamondsButtonShop.onClick.AddListener(() => {
			CloseCanvas();
			CSMain.instance.Hide();
			CSShop.Instance.ShowDiamonds();
		});
		_panelBuyDiamondsButtonNo.onClick.AddListener(() => _panelBuyDiamonds.SetActive(false));
		// Both overlays start hidden so that Hide's activeSelf check begins from a closed state.
		_panelBuyDiamonds.SetActive(false);

		_panelConfirm.SetActive(false);
		// END OF CONFIRM PANEL STUFF

		_myGO.SetActive(false);
	}
	#endregion

	#region Metodos
	/// <summary>
	/// Without an internet connection it only shows the error popup, and no ad handler is
	/// subscribed.
	/// </summary>
	private void ShowReward ()
	{
		SoundManager.instance.Play("TapButton");

		if (_MainController.InternetAvailable) {
			SoundManager.instance.PauseMusic(true);
			// Stays true until UnSubscribeEvents clears it after the ad either rewards or fails.
			_MainController.doingAd = true;
			// The handlers are removed before they are added, which leaves exactly one
			// subscription each even if a watch button is tapped again before the ad reports back.
			// One reward event therefore runs onAdFinished only once.
			IronSourceEvents.onRewardedVideoAdRewardedEvent -= onAdFinished;
			IronSourceEvents.onRewardedVideoAdShowFailedEvent -= onAdFailed;
			IronSourceEvents.onRewardedVideoAdRewardedEvent += onAdFinished;
			IronSourceEvents.onRewardedVideoAdShowFailedEvent += onAdFailed;
			AdControllerIronSource.Instance.doAdReward();
		} else {
			Renmera_script.PopupAndLogError("no_internet", null);
		}
	}

	/// <summary>
	/// Muestra un mensaje de confirmacion del añadir el x2 adicional, si se confirma compra los diamantes o muestra mensaje si no hay suficientes
	/// </summary>
	/// <param name="confirm"></param>
	private void ConfirmExtraMultiplier (bool confirm)
	{
		if (confirm) {
			if (_MainController.PData.Profile.userdata.diamonds < AD_x2_BOOSTER_PRICE) {
				// Si no tiene suficientes diamantes mostrar panel comprar
				InAppPurchasesUnity.ShopItem shopProduct = ShopController.Instance.getNeededShopProduct(AD_x2_BOOSTER_PRICE - _MainController.PData.Profile.userdata.diamonds);
				//Sacamos los mensajes del Panel dependiendo del pack de venta que nos toque para la cantidad necesitada
				_panelBuyDiamondsMessage.text = Language.GetText("POPUP_NODIAMONDS", shopProduct.rewardNum.ToString()) + " " + Language.GetText("POPUP_NODIAMONDS_2", shopProduct.price);

				// The buy button is shared with CheckDiamondsToActivateBooster, so old listeners
				// are cleared first; otherwise one tap would also buy every product bound earlier.
				_panelBuyDiamondsButtonBuy.onClick.RemoveAllListeners();
				_panelBuyDiamondsButtonBuy.onClick.AddListener(() => {
					InAppPurchasesUnity.instance.BuyShopProduct(shopProduct.identifier);
					_panelBuyDiamonds.SetActive(false);
				});
				_panelBuyDiamonds.SetActive(true);
			} else {
				// Si tiene suficientes diamantes x2
				_MainController.PData.Profile.userdata.diamonds -= AD_x2_BOOSTER_PRICE;
				// Each purchase adds 2 to the level's extra multiplier, and the new total is
				// mirrored into NewLevelController.AdMultiplier.
				_MainController.PData.EventLevels[_MainController.levelID].ExtraMultiplierAdBooster += 2;
				NewLevelController.AdMultiplier = _MainController.PData.EventLevels[_MainController.levelID].ExtraMultiplierAdBooster;
				CSMain.instance.RefreshDiamondsAndBoosters();
			    CSMain.instance.CalcGeneratorsBenefit();
				// Invoke finds the method by its string name, so renaming PlayBoostMultiplierFX
				// silently stops the effect.
				Invoke ("PlayBoostMultiplierFX", 0.35f);
				Show();
			}
		}
		// Runs for every answer, so the confirm overlay closes whether the player accepted, lacked
		// diamonds or declined.
		_panelConfirm.SetActive(false);
	}

	private void PlayBoostMultiplierFX ()
	{
		psBoostMultiplier.Play();
		SoundManager.instance.Play("PresentOpened");
	}

	/// <summary>
	/// Sacar el mensaje de confirmación para comprar la booster con diamantes
	/// </summary>
	private void CheckDiamondsToActivateBooster ()
	{
		// Si no tiene suficientes diamantes mostrar panel comprar
		if (_MainController.PData.Profile.userdata.diamonds < COST_BOOSTER_IN_DIAMONDS) {
			InAppPurchasesUnity.ShopItem product = ShopController.Instance.getNeededShopProduct(COST_BOOSTER_IN_DIAMONDS - _MainController.PData.Profile.userdata.diamonds);
			//Sacamos los mensajes del Panel dependiendo del pack de venta que nos toque para la cantidad necesitada
			_panelBuyDiamondsMessage.text = Language.GetText("POPUP_NODIAMONDS", product.rewardNum.ToString()) + " " + Language.GetText("POPUP_NODIAMONDS_2", product.price);

			_panelBuyDiamondsButtonBuy.onClick.RemoveAllListeners();
			_panelBuyDiamondsButtonBuy.onClick.AddListener(() => {
				InAppPurchasesUnity.instance.BuyShopProduct(product.identifier);
				_panelBuyDiamonds.SetActive(false);
			});
			_panelBuyDiamonds.SetActive(true);
		} else {
			// Comprar con diamantes booster
			_MainController.PData.Profile.userdata.diamonds -= COST_BOOSTER_IN_DIAMONDS;
			CSMain.instance.RefreshDiamondsAndBoosters();
			ApplyBooster();
		}
	}
	
	/// <summary>
	/// Called from both ad outcomes. It clears doingAd and detaches the static event handlers, so a
	/// later rewarded-video event does not reach this screen's callbacks.
	/// </summary>
	private void UnSubscribeEvents() {
		MainController.instance.doingAd = false;
		IronSourceEvents.onRewardedVideoAdRewardedEvent -= onAdFinished;
		IronSourceEvents.onRewardedVideoAdShowFailedEvent -= onAdFailed;
	}
	
	/// <summary>
	/// Reward path: counts the watched ad, resumes the music paused in ShowReward, applies the
	/// booster, then detaches.
	/// </summary>
	private void onAdFinished(IronSourcePlacement placement = null){
		_MainController.PData.Profile.userdata.liveop_numads ++;
		SoundManager.instance.PauseMusic(false);
		ApplyBooster();
		UnSubscribeEvents();
	}
	
	/// <summary>
	/// Failure path: resumes the music and detaches without touching any booster data, then shows
	/// the not-available message.
	/// </summary>
	private void onAdFailed(IronSourceError error = null){
		SoundManager.instance.PauseMusic(false);
		UnSubscribeEvents();
		CanvasScreenMessage_script.Instance.Show(Language.GetText("ERROR_ADNOTAVAILABLE"), null);
	}

	/// <summary>
	/// Extends TimeFinishAdBooster by adBoosterLength hours, converted to seconds. A running
	/// booster is never pushed past 24 hours from now. With a 4-hour length: an ended booster gets
	/// now+4h; one ending at now+10h moves to now+14h; one ending at now+22h would pass the cap, so
	/// it becomes exactly now+24h.
	/// </summary>
	private void ApplyBooster ()
	{
		AnalyticController.instance.EventAction(AnalyticController.gameEventAction.VIDEO_ADS, (int)AnalyticController.EnumAds.BOOSTER, string.Empty);
		// One timestamp is read once and used in every branch, so all three comparisons agree on
		// the same moment.
		double nowinglobals=Renmera_script.GetSecondsNow();

		if(_MainController.PData.EventLevels[_MainController.levelID].TimeFinishAdBooster <= nowinglobals)
		{
			_MainController.PData.EventLevels[_MainController.levelID].TimeFinishAdBooster= nowinglobals+
				_MainController.PData.EventLevels[_MainController.levelID].adBoosterLength*60*60;
		}
		else if(_MainController.PData.EventLevels[_MainController.levelID].TimeFinishAdBooster + _MainController.PData.EventLevels[_MainController.levelID].adBoosterLength*60*60 <= nowinglobals +86400d)
		{
			//no esta en el final y tiempo suficiente para no pasarse de 24h
			_MainController.PData.EventLevels[_MainController.levelID].TimeFinishAdBooster +=_MainController.PData.EventLevels[_MainController.levelID].adBoosterLength*60*60;
		}
		else{
			//Aqui el multiplicador no llega a entrar durante todas sus horas para que no se pase de 24h
			_MainController.PData.EventLevels[_MainController.levelID].TimeFinishAdBooster += (nowinglobals+86400d)- _MainController.PData.EventLevels[_MainController.levelID].TimeFinishAdBooster;
			//se asigna el tiempo a 24h
		}
		
		// Show redraws with the new end time, which shows the multi-ad panel and restarts the
		// countdown.
		NewLevelController.instance.doAdX2();
		psActivateBooster.Play();
		SoundManager.instance.Play("PresentStars");
		Show();
	}

	/// <summary>
	/// Uses the first-ad panel once the booster has expired. Otherwise the multi-ad panel reports
	/// how many more full booster lengths still fit under the 24-hour cap.
	/// </summary>
	public void Show ()
	{
		if (_MainController.PData.EventLevels[_MainController.levelID].TimeFinishAdBooster < Renmera_script.GetSecondsNow()) {
			_firstAdPanel.SetActive(true);
			_multiAdPanel.SetActive(false);
			_buttonBoosterbyDiamondFirstPanel.interactable = true;
			_textMessageFirstAd.text = Language.GetText("FIRST_AD_MESSAGE", new string[] {"XXX", "YYY"},
				new string [] {_MainController.PData.EventLevels[_MainController.levelID].ExtraMultiplierAdBooster.ToString(), _MainController.PData.EventLevels[_MainController.levelID].adBoosterLength.ToString()});
			_textHours.text = "00 : 00 : 00";
		} else {
			// Example: with a 4-hour length and the booster ending 10 hours from now, (86400 -
			// 36000) / 14400 = 3.5, floored to 3. At 0 the watch and diamond buttons below are
			// disabled.
			int _hoursRemainAd = Mathf.FloorToInt((float)((Renmera_script.GetSecondsNow() + 86400d - _MainController.PData.EventLevels[_MainController.levelID].TimeFinishAdBooster) / (_MainController.PData.EventLevels[_MainController.levelID].adBoosterLength * 60 * 60)));
			_firstAdPanel.SetActive(false);
			_multiAdPanel.SetActive(true);
			_buttonWatchItMultiPanel.interactable = _hoursRemainAd > 0;
			_buttonBoosterbyDiamondFirstPanel.interactable = _hoursRemainAd > 0;
			_buttonBoosterbyDiamondMultiPanel.interactable = _hoursRemainAd > 0;
			_buttonBuyBooster.gameObject.SetActive((_MainController.PData.EventLevels[_MainController.levelID].ExtraMultiplierAdBooster < AD_BOOSTER_MAX_MULTIPLIER));
			
			_textMessageMultitAdLine1.text = Language.GetText("MULTI_AD_MESSAGE_LINE1_PART1", _MainController.PData.EventLevels[_MainController.levelID].ExtraMultiplierAdBooster.ToString());
			_textMessageMultitAdLine2.text = Language.GetText("MULTI_AD_MESSAGE_LINE2", _MainController.PData.EventLevels[_MainController.levelID].adBoosterLength.ToString());
			_textMessageMultitAdLine3.text = Language.GetText("MULTI_AD_MESSAGE_LINE3", _hoursRemainAd.ToString());
			_textMessageMultitAdLine4.text = Language.GetText("MULTI_AD_MESSAGE_LINE4", (_MainController.PData.EventLevels[_MainController.levelID].ExtraMultiplierAdBooster + 2).ToString()); // Se le suma 2 al booster porque es el extra que daria si confirma en esta pantalla
			// Cancelling first keeps repeated Show calls from stacking several once-per-second
			// timers. Both calls refer to SetAdHours by its string name.
			CancelInvoke ("SetAdHours");
			InvokeRepeating ("SetAdHours", 0f, 1f);
		}

		CSBackground.instance.SetBackground(CSBackground.BG_TYPE.VIDEOAD);
		_myGO.SetActive(true);
		_myCanvas.enabled = true;
	}

	/// <summary>
	/// Closing works in two steps: if either overlay is open, only the overlays close; otherwise
	/// the whole screen closes.
	/// </summary>
	public void Hide ()
	{
		if (_panelConfirm.activeSelf || _panelBuyDiamonds.activeSelf) {
			_panelConfirm.SetActive(false);
			_panelBuyDiamonds.SetActive(false);
		} else {
			CloseCanvas();
		}
	}

	/// <summary>
	/// Stops the countdown, hides the object, the canvas and both overlays, and returns to the main
	/// screen through CSMain.Show.
	/// </summary>
	public void CloseCanvas ()
	{
		CancelInvoke ("SetAdHours");
		SoundManager.instance.Play("TapButton");
		_myGO.SetActive(false);
		_myCanvas.enabled = false;
		_panelBuyDiamonds.SetActive(false);
		_panelConfirm.SetActive(false);
		CSMain.instance.Show();
	}

	public bool IsActive ()
	{
		return _myGO.activeSelf;
	}

	/// <summary>
	/// Called every second by InvokeRepeating. Once the end time is reached it shows zeros and
	/// cancels itself, so an expired countdown does not keep running.
	/// </summary>
	private void SetAdHours ()
	{
		// Ten en cuenta que el canvas siempre se muestra desde el MenuScene por lo tanto PData ya tendrá cargados todos los datos necesarios
		if (_MainController.PData.EventLevels[_MainController.levelID].TimeFinishAdBooster > Renmera_script.GetSecondsNow()) {
			_textHours.text = Renmera_script.GetNiceTime(_MainController.PData.EventLevels[_MainController.levelID].TimeFinishAdBooster - Renmera_script.GetSecondsNow());
		} else {
			_textHours.text = "00 : 00 : 00";
			CancelInvoke ("SetAdHours");
		}
	}
	#endregion Metodos
}
