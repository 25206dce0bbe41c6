using UnityEngine;
using UnityEngine.Purchasing;
using System;
using System.Collections.Generic;

// In-app purchases through Unity IAP: the six diamond packs of the shop (CanvasScreenShop_script / CSShop)
// and the live-op offers paid with real money (LiveOp.price.iap_id). A paid purchase is kept in
// PData.pendingIAP (transaction id -> product id) until the server has validated its receipt and its reward
// has been given, so that a purchase the server could not check at once is checked later by CheckPendingIAPs.
public class InAppPurchasesUnity : MonoBehaviour, IStoreListener {

	public static InAppPurchasesUnity instance;

	// Not serialized (no [Serializable]): shopItems stays null until the store has answered.
	public class ShopItem {
		public string identifier;
		public string price;
		public int rewardNum;

		public ShopItem(string identifier, int rewardNum) {
			this.identifier = identifier;
			this.rewardNum = rewardNum;
			this.price = string.Empty;
		}
	}

	// The packs in shop order: product id, diamonds given, price tier.
	private static readonly string[] PACK_IDS = { "com.galrenix.mag.diamonds2", "com.galrenix.mag.diamonds5", "com.galrenix.mag.diamonds10", "com.galrenix.mag.diamonds20b", "com.galrenix.mag.diamonds50b", "com.galrenix.mag.diamonds60b" };
	private static readonly int[] PACK_DIAMONDS = { 20, 55, 115, 250, 700, 1600 };
	private static readonly string[] PACK_TIERS = { "IAP_TIER2", "IAP_TIER5", "IAP_TIER10", "IAP_TIER20", "IAP_TIER50", "IAP_TIER60" };
	private const int MAX_TIER = 60;

	[HideInInspector]
	public ShopItem[] shopItems;
	[HideInInspector]
	public Dictionary<string, int> Tiers;				// price tier -> price in cents (USD)
	[HideInInspector]
	public Dictionary<string, string> ShopLiveOpPrice;	// live-op iap_id -> localized price

	public event Action onUpdateShopPrices;

	private IStoreController _storeController;
	private IExtensionProvider _storeExtensionProvider;

	private bool _initializing;
	private bool _initRequestedByPlayer;
	private List<string> _liveOpProductIds = new List<string>();
	private Dictionary<string, string> _liveOpTiers = new Dictionary<string, string>();	// live-op iap_id -> price tier
	private Dictionary<string, Product> _pendingProducts = new Dictionary<string, Product>();

	void Awake() {
		instance = this;
		DontDestroyOnLoad(gameObject);
		shopItems = null;
		Tiers = BuildTiers();
		ShopLiveOpPrice = new Dictionary<string, string>();
	}

	void Start() {
		Initialize(false);
	}

	#region Store

	public bool IsInitialized() {
		return _storeController != null && _storeExtensionProvider != null;
	}

	/// <summary>Asks the store for the products and their prices; onUpdateShopPrices is raised when they are known.</summary>
	public void InitializePurchasing() {
		Initialize(true);
	}

	private void Initialize(bool byPlayer) {
		_initRequestedByPlayer |= byPlayer;

		if (_initializing) {
			return;
		}
		_initializing = true;

		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		for (int i = 0; i < PACK_IDS.Length; i++) {
			builder.AddProduct(PACK_IDS[i], ProductType.Consumable);
		}
		_liveOpProductIds = GetLiveOpProductIds();
		for (int i = 0; i < _liveOpProductIds.Count; i++) {
			builder.AddProduct(_liveOpProductIds[i], ProductType.Consumable);
		}
		ConsoleOutPut("[IAP] initializing, " + (PACK_IDS.Length + _liveOpProductIds.Count) + " products");
		UnityPurchasing.Initialize(this, builder);
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
		_storeController = controller;
		_storeExtensionProvider = extensions;
		_initializing = false;

		ConsoleOutPut("[IAP] store initialized");
		if (_initRequestedByPlayer) {
			Renmera_script.ShowLoader(false);
		}
		PricesUpdated();
	}

	public void OnInitializeFailed(InitializationFailureReason error) {
		_initializing = false;
		ConsoleOutPut("[IAP] store initialization failed: " + error);
		if (_initRequestedByPlayer) {
			_initRequestedByPlayer = false;
			Renmera_script.PopupAndLogError("no_operation", "IAP initialization failed: " + error);
		}
	}

	private void PricesUpdated() {
		FillPrices();
		_initRequestedByPlayer = false;
		if (onUpdateShopPrices != null) {
			onUpdateShopPrices();
		}
	}

	private void FillPrices() {
		ShopItem[] items = new ShopItem[PACK_IDS.Length];
		for (int i = 0; i < PACK_IDS.Length; i++) {
			items[i] = new ShopItem(PACK_IDS[i], PACK_DIAMONDS[i]);
			items[i].price = GetPrice(PACK_IDS[i], PACK_TIERS[i]);
		}
		shopItems = items;

		for (int i = 0; i < _liveOpProductIds.Count; i++) {
			string tier;
			_liveOpTiers.TryGetValue(_liveOpProductIds[i], out tier);
			string price = GetPrice(_liveOpProductIds[i], tier);
			if (!string.IsNullOrEmpty(price)) {
				ShopLiveOpPrice[_liveOpProductIds[i]] = price;
			}
		}
	}

	// The store's localized price, or the tier's dollar price when the store doesn't give one.
	private string GetPrice(string productId, string tier) {
		Product product = _storeController != null ? _storeController.products.WithID(productId) : null;
		if (product != null && product.metadata != null && !string.IsNullOrEmpty(product.metadata.localizedPriceString)) {
			return product.metadata.localizedPriceString;
		}
		if (!string.IsNullOrEmpty(tier) && Tiers.ContainsKey(tier)) {
			return "$" + (Tiers[tier] / 100f).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
		}
		return string.Empty;
	}

	// App Store price tiers in US cents: tier n costs n dollars less a cent up to tier 50, then 5 dollars more per tier.
	private static Dictionary<string, int> BuildTiers() {
		Dictionary<string, int> tiers = new Dictionary<string, int>();
		for (int n = 1; n <= MAX_TIER; n++) {
			tiers["IAP_TIER" + n] = n <= 50 ? n * 100 - 1 : 4999 + (n - 50) * 500;
		}
		return tiers;
	}

	/// <summary>Registers with the store the products of the live ops the server has sent since the store was initialized.</summary>
	public void FetchLiveOpProducts() {
		if (!IsInitialized()) {
			return;	// Initialize registers them
		}
		_liveOpProductIds = GetLiveOpProductIds();
		HashSet<ProductDefinition> products = new HashSet<ProductDefinition>();
		for (int i = 0; i < _liveOpProductIds.Count; i++) {
			if (_storeController.products.WithID(_liveOpProductIds[i]) == null) {
				products.Add(new ProductDefinition(_liveOpProductIds[i], ProductType.Consumable));
			}
		}
		if (products.Count == 0) {
			return;
		}
		ConsoleOutPut("[IAP] fetching " + products.Count + " live-op products");
		_storeController.FetchAdditionalProducts(products, PricesUpdated, (InitializationFailureReason error) => {
			ConsoleOutPut("[IAP] fetching the live-op products failed: " + error);
		});
	}

	private List<string> GetLiveOpProductIds() {
		List<string> ids = new List<string>();
		MainController main = MainController.instance;
		if (main != null && main.BackEnd != null && main.BackEnd.availableLiveOps != null) {
			foreach (RalreTro.ClientModels.LiveOp liveOp in main.BackEnd.availableLiveOps) {
				AddLiveOpProductId(ids, liveOp);
			}
		}
		if (LiveOpsController.instance != null) {
			AddLiveOpProductId(ids, LiveOpsController.instance.currentLiveOp);
		}
		return ids;
	}

	private void AddLiveOpProductId(List<string> ids, RalreTro.ClientModels.LiveOp liveOp) {
		if (liveOp == null || liveOp.price == null || string.IsNullOrEmpty(liveOp.price.iap_id)) {
			return;
		}
		if (Array.IndexOf(PACK_IDS, liveOp.price.iap_id) < 0 && !ids.Contains(liveOp.price.iap_id)) {
			ids.Add(liveOp.price.iap_id);
			_liveOpTiers[liveOp.price.iap_id] = liveOp.price.tier;
		}
	}

	#endregion

	#region Purchase

	public void BuyShopProduct(string identifier) {
		if (!StoreReady()) {
			return;
		}

		Product product = _storeController.products.WithID(identifier);
		if (product == null || !product.availableToPurchase) {
			Renmera_script.PopupAndLogError("no_operation", "IAP product not available: " + identifier);
			return;
		}

		ConsoleOutPut("[IAP] purchasing " + identifier);
		MainController.instance.doingIAP = true;
		Renmera_script.ShowLoader(true);
		_storeController.InitiatePurchase(product);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
		Product product = args.purchasedProduct;
		string productId = product.definition.id;
		string transaction = product.transactionID;

		ConsoleOutPut("[IAP] purchase paid: " + productId + ", transaction " + transaction);

		PlayerData pdata = MainController.instance.PData;
		if (pdata.pendingIAP == null) {
			pdata.pendingIAP = new Dictionary<string, string>();
		}
		pdata.pendingIAP[transaction] = productId;

		// Kept until the server has validated its receipt and the reward has been given; then the store is told.
		_pendingProducts[transaction] = product;
		ValidateReceipt(transaction);
		return PurchaseProcessingResult.Pending;
	}

	// The server checks the receipt: accepted, the reward is given and the receipt recorded; refused, nothing is
	// given and the purchase is dropped; unanswered (offline), it stays pending for CheckPendingIAPs.
	private void ValidateReceipt(string transaction) {
		Product product = _pendingProducts[transaction];
		MainController.instance.BackEnd.ValidateReceipt(product.definition.id, transaction, product.receipt, (bool? accepted) => {
			FinishPurchaseFlow();
			if (!MainController.instance.PData.pendingIAP.ContainsKey(transaction)) {
				return;	// already given or dropped by an earlier answer
			}
			if (accepted == null) {
				ConsoleOutPut("[IAP] receipt of " + transaction + " not validated yet");
				return;
			}
			if (accepted.Value) {
				if (!Deliver(transaction, product.definition.id)) {
					return;
				}
				MainController.instance.BackEnd.AddIAPReceipt(product.definition.id, transaction, product.receipt, (double)product.metadata.localizedPrice, product.metadata.isoCurrencyCode);
			}
			else {
				MainController.instance.PData.pendingIAP.Remove(transaction);
				Renmera_script.PopupAndLogError("no_operation", "IAP receipt refused: " + product.definition.id + ", transaction " + transaction);
			}
			_pendingProducts.Remove(transaction);
			if (_storeController != null) {
				_storeController.ConfirmPendingPurchase(product);
			}
		});
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
		string productId = product != null && product.definition != null ? product.definition.id : string.Empty;
		ConsoleOutPut("[IAP] purchase failed: " + productId + ", " + failureReason);
		FinishPurchaseFlow();

		if (failureReason != PurchaseFailureReason.UserCancelled) {
			Renmera_script.PopupAndLogError("no_operation", "IAP purchase failed: " + productId + " " + failureReason);
		}
	}

	private void FinishPurchaseFlow() {
		MainController.instance.doingIAP = false;
		Renmera_script.ShowLoader(false);
	}

	// Gives the reward of a paid product; false when it can't be given now (it stays pending).
	private bool Deliver(string transaction, string productId) {
		MainController main = MainController.instance;
		PlayerData pdata = main.PData;

		int packIndex = Array.IndexOf(PACK_IDS, productId);
		bool isLiveOp = packIndex < 0 && LiveOpsController.instance != null && LiveOpsController.instance.currentLiveOp != null
			&& LiveOpsController.instance.currentLiveOp.price != null
			&& LiveOpsController.instance.currentLiveOp.price.iap_id == productId
			&& ShopController.Instance != null;
		if (packIndex < 0 && !isLiveOp) {
			ConsoleOutPut("[IAP] " + productId + " can't be delivered now");
			return false;
		}

		// The bookkeeping first, so that a purchase is never given twice.
		pdata.pendingIAP.Remove(transaction);

		if (packIndex >= 0) {
			int diamonds = PACK_DIAMONDS[packIndex];
			pdata.Profile.userdata.diamonds += diamonds;
			RecordSpending(pdata, Tiers[PACK_TIERS[packIndex]]);
			ConsoleOutPut("[IAP] delivered " + productId + ": " + diamonds + " diamonds (transaction " + transaction + ")");

			if (AnalyticController.instance != null) {
				AnalyticController.instance.SaveIAP(pdata.BusinessLevel, "Diamonds " + diamonds, productId);
			}

			string text = Language.GetText("WORD_CONGRAT") + "\r\n" + Language.GetText("POPUP_BUYDIAMONDS", diamonds.ToString());
			if (main.currentScene == Renmera_script.LEVELS.HOME) {
				if (CanvasScreenCanvas_script.Instance != null) {
					CanvasScreenCanvas_script.Instance.RefreshDiamondsAndBoosters();
				}
				if (CanvasScreenMessage_script.Instance != null) {
					CanvasScreenMessage_script.Instance.Show(text);
				}
			}
			else {
				if (CSMain.instance != null) {
					CSMain.instance.RefreshDiamondsAndBoosters();
				}
				if (CSMessage.Instance != null) {
					CSMessage.Instance.Show(text);
				}
			}
		}
		else {
			// BuyLiveOP gives the offer's rewards, shows them and adds its tier to liveop_howmuch.
			RecordSpending(pdata, 0);
			ConsoleOutPut("[IAP] delivered live op " + productId + " (transaction " + transaction + ")");
			ShopController.Instance.BuyLiveOP();
		}

		main.BackEnd.UpdateUserProfileDB(false);
		return true;
	}

	private void RecordSpending(PlayerData pdata, int cents) {
		pdata.Profile.userdata.liveop_spender = 1;
		pdata.Profile.userdata.liveop_howmuch += cents;
		pdata.Profile.userdata.liveop_whenspent = Renmera_script.GetSecondsNow();
	}

	/// <summary>Validates again the purchases that were paid but not delivered yet (PData.pendingIAP). Those of an earlier
	/// start come back from the store through ProcessPurchase.</summary>
	public void CheckPendingIAPs() {
		MainController main = MainController.instance;
		if (main == null || main.PData == null || main.PData.pendingIAP == null || main.PData.pendingIAP.Count == 0) {
			return;
		}

		List<string> pending = new List<string>(main.PData.pendingIAP.Keys);
		for (int i = 0; i < pending.Count; i++) {
			if (_pendingProducts.ContainsKey(pending[i])) {
				ValidateReceipt(pending[i]);
			}
		}
	}

	/// <summary>Asks the store to send again the purchases of this account that it still owes the game.</summary>
	public void RestorePurchases() {
		if (!StoreReady()) {
			return;
		}

		Renmera_script.ShowLoader(true);
		IAppleExtensions apple = _storeExtensionProvider.GetExtension<IAppleExtensions>();
		apple.RestoreTransactions((bool result) => {
			Renmera_script.ShowLoader(false);
			ConsoleOutPut("[IAP] restore purchases: " + (result ? "done" : "failed"));
			if (result) {
				CheckPendingIAPs();
				Renmera_script.ShowMessage("IAP_RESTORED");
			}
			else {
				Renmera_script.PopupAndLogError("no_operation", "IAP restore failed");
			}
		});
	}

	// False (with the error popup, and the store asked again) while the store is not initialized.
	private bool StoreReady() {
		if (IsInitialized()) {
			return true;
		}
		Renmera_script.PopupAndLogError("no_operation", "IAP store not initialized");
		Initialize(false);
		return false;
	}

	#endregion

	private void ConsoleOutPut(string message) {
		if (MainController.instance != null) {
			MainController.instance.ConsoleOutPut(message, false, "InAppPurchasesUnity");
		}
		else {
			Debug.Log(message);
		}
	}
}
