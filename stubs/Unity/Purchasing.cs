// Stand-in for the Unity engine's in-app purchasing (UnityEngine.Purchasing, UnityEngine.Purchasing.Security), so the game's scripts run without Unity.
// The store answers unpaid: a purchase fails as a declined payment unless a test sets FakeStore.PayNextPurchases.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum AppStore { NotSpecified, GooglePlay, AmazonAppStore, UDP, MacAppStore, AppleAppStore, WinRT, fake }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void InitiatePurchase(string productId);
        void InitiatePurchase(Product product, string payload);
        void InitiatePurchase(string productId, string payload);
        void ConfirmPendingPurchase(Product product);
        void FetchAdditionalProducts(HashSet<ProductDefinition> products, Action successCallback, Action<InitializationFailureReason> failCallback);
    }

    public interface IStoreExtension { }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
        void RefreshAppReceipt(Action<string> successCallback, Action errorCallback);
    }
    public interface IGooglePlayStoreExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }

    public interface IPurchasingModule { }
    public class StandardPurchasingModule : IPurchasingModule
    {
        public AppStore appStore { get; private set; } = AppStore.GooglePlay;
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
        public static StandardPurchasingModule Instance(AppStore store) { return new StandardPurchasingModule { appStore = store }; }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type) { this.id = id; this.storeSpecificId = storeSpecificId ?? id; this.type = type; }
        public ProductDefinition(string id, ProductType type) : this(id, id, type) { }
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        { localizedPriceString = priceString; localizedTitle = title; localizedDescription = description; isoCurrencyCode = currencyCode; this.localizedPrice = localizedPrice; }
        public string localizedPriceString { get; internal set; }
        public string localizedTitle { get; internal set; }
        public string localizedDescription { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
        public decimal localizedPrice { get; internal set; }
    }

    public class Product
    {
        // The stand-in has no price list: the store gives no price, and the game falls back on its own.
        internal Product(ProductDefinition definition) { this.definition = definition; metadata = new ProductMetadata(string.Empty, definition.id, definition.id, string.Empty, 0m); }
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get { return true; } }
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        readonly List<Product> list;
        internal ProductCollection(IEnumerable<Product> products) { list = products.ToList(); }
        public Product[] all { get { return list.ToArray(); } }
        public HashSet<Product> set { get { return new HashSet<Product>(list); } }
        public Product WithID(string id) { return list.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product p) { purchasedProduct = p; }
        public Product purchasedProduct { get; private set; }
    }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> ids = new Dictionary<string, string>();
        public void Add(string id, params string[] stores) { foreach (var s in stores) ids[s] = id; }
        public void Add(string id, params AppStore[] stores) { foreach (var s in stores) ids[s.ToString()] = id; }
        internal string For(string store) { return ids.TryGetValue(store, out var v) ? v : null; }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return ids.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return ids.GetEnumerator(); }
    }

    public class ConfigurationBuilder
    {
        readonly HashSet<ProductDefinition> defs = new HashSet<ProductDefinition>();
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }
        public HashSet<ProductDefinition> products { get { return defs; } }
        public ConfigurationBuilder AddProduct(string id, ProductType type) { return AddProduct(id, type, null); }
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            defs.RemoveWhere(d => d.id == id);
            defs.Add(new ProductDefinition(id, storeIDs?.For("GooglePlay") ?? id, type));
            return this;
        }
        public T Configure<T>() where T : class { return null; }
    }

    /// <summary>The store stand-in. PayNextPurchases (host/test API) makes purchases pay; by default they are declined.</summary>
    public static class FakeStore
    {
        public static bool PayNextPurchases;
        internal static void Reset() { PayNextPurchases = false; }
    }

    public static class UnityPurchasing
    {
        // Answers on the next frame, as the store answers asynchronously.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var controller = new Controller(listener, builder.products.Select(d => new Product(d)));
            Engine.Post(() => listener.OnInitialized(controller, controller));
        }

        sealed class Controller : IStoreController, IExtensionProvider, IAppleExtensions, IGooglePlayStoreExtensions
        {
            readonly IStoreListener listener;
            public Controller(IStoreListener listener, IEnumerable<Product> products) { this.listener = listener; this.products = new ProductCollection(products); }
            public ProductCollection products { get; private set; }
            public void InitiatePurchase(string productId) { InitiatePurchase(products.WithID(productId), ""); }
            public void InitiatePurchase(string productId, string payload) { InitiatePurchase(products.WithID(productId), payload); }
            public void InitiatePurchase(Product product) { InitiatePurchase(product, ""); }
            public void InitiatePurchase(Product product, string payload)
            {
                Engine.Post(() =>
                {
                    if (product == null) { listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable); return; }
                    if (!FakeStore.PayNextPurchases) { listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
                    product.transactionID = "FAKE." + Guid.NewGuid().ToString("N");
                    product.receipt = Newtonsoft.Json.JsonConvert.SerializeObject(new { Store = "fake", TransactionID = product.transactionID, Payload = "ThisIsFakeReceiptData" });
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                });
            }
            public void ConfirmPendingPurchase(Product product) { }
            // Adds the products not known yet; answers on the next frame.
            public void FetchAdditionalProducts(HashSet<ProductDefinition> additional, Action successCallback, Action<InitializationFailureReason> failCallback)
            {
                products = new ProductCollection(products.all.Concat(additional.Where(d => products.WithID(d.id) == null).Select(d => new Product(d))));
                Engine.Post(() => successCallback?.Invoke());
            }
            public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }
            public void RestoreTransactions(Action<bool> callback) { Engine.Post(() => callback?.Invoke(true)); }
            public void RefreshAppReceipt(Action<string> successCallback, Action errorCallback) { Engine.Post(() => errorCallback?.Invoke()); }
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public static class Obfuscator
    {
        // Unity IAP's de-obfuscation of the tangle data: undo the slice permutation, then xor with the key.
        public static byte[] DeObfuscate(byte[] data, int[] order, int key)
        {
            var res = new byte[data.Length];
            int slices = data.Length / 20 + 1;
            bool hasRemainder = data.Length % 20 != 0;
            Array.Copy(data, res, data.Length);
            for (int i = order.Length - 1; i >= 0; i--)
            {
                int j = order[i];
                int sliceSize = (hasRemainder && j == slices - 1) ? (data.Length % 20) : 20;
                var tmp = res.Skip(i * 20).Take(sliceSize).ToArray();
                Array.Copy(res, j * 20, res, i * 20, sliceSize);
                Array.Copy(tmp, 0, res, j * 20, sliceSize);
            }
            return res.Select(x => (byte)(x ^ key)).ToArray();
        }
    }
    public class IAPSecurityException : Exception { public IAPSecurityException() { } public IAPSecurityException(string message) : base(message) { } }
}
