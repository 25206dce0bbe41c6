// Stand-in for the Unity engine's in-app purchasing (UnityEngine.Purchasing, UnityEngine.Purchasing.Security), so the game's scripts run without Unity.
// The store answers unpaid: a purchase fails as a declined payment unless a test sets FakeStore.PayNextPurchases.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }
    public enum PurchaseProcessingResult { Pending }
    public enum PurchaseFailureReason { ProductUnavailable, UserCancelled, PaymentDeclined }
    public enum InitializationFailureReason { PurchasingUnavailable }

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
        void ConfirmPendingPurchase(Product product);
        void FetchAdditionalProducts(HashSet<ProductDefinition> products, Action successCallback, Action<InitializationFailureReason> failCallback);
    }

    public interface IStoreExtension { }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IPurchasingModule { }
    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ProductDefinition
    {
        /// <summary>
        /// The type argument is dropped in this stub and no type property exists, unlike Unity,
        /// whose ProductDefinition keeps the type it is given.
        /// </summary>
        public ProductDefinition(string id, ProductType type) { this.id = id; }
        public string id { get; private set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; } = string.Empty;
        public string isoCurrencyCode { get; internal set; } = string.Empty;
        public decimal localizedPrice { get; internal set; }
    }

    public class Product
    {
        // The stand-in has no price list: the store gives no price, and the game falls back on its own.
        internal Product(ProductDefinition definition) { this.definition = definition; metadata = new ProductMetadata(); }
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        /// <summary>
        /// Fixed to true in this stub, whereas Unity reports whether the store currently offers the
        /// product.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        readonly List<Product> list;
        internal ProductCollection(IEnumerable<Product> products) { list = products.ToList(); }
        public Product[] all { get { return list.ToArray(); } }
        public Product WithID(string id) { return list.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product p) { purchasedProduct = p; }
        public Product purchasedProduct { get; private set; }
    }

    public class ConfigurationBuilder
    {
        readonly HashSet<ProductDefinition> defs = new HashSet<ProductDefinition>();
        /// <summary>
        /// The modules passed in are ignored in this stub, while Unity builds its configuration
        /// from them.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }
        public HashSet<ProductDefinition> products { get { return defs; } }
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            defs.RemoveWhere(d => d.id == id);
            defs.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    /// <summary>The store stand-in. PayNextPurchases (host/test API) makes purchases pay; by default they are declined.
    /// The store keeps the transactions it was paid for (its record, which a restore answers from).</summary>
    public static class FakeStore
    {
        public static bool PayNextPurchases;
        internal static readonly List<string> Paid = new List<string>();
        internal static void Reset() { PayNextPurchases = false; Paid.Clear(); }
    }

    public static class UnityPurchasing
    {
        // Answers on the next frame, as the store answers asynchronously.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var controller = new Controller(listener, builder.products.Select(d => new Product(d)));
            Engine.Post(() => listener.OnInitialized(controller, controller));
        }

        sealed class Controller : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;
            public Controller(IStoreListener listener, IEnumerable<Product> products) { this.listener = listener; this.products = new ProductCollection(products); }
            public ProductCollection products { get; private set; }
            public void InitiatePurchase(Product product)
            {
                Engine.Post(() =>
                {
                    if (product == null) { listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable); return; }
                    if (!FakeStore.PayNextPurchases) { listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
                    product.transactionID = "FAKE." + Guid.NewGuid().ToString("N");
                    product.receipt = Newtonsoft.Json.JsonConvert.SerializeObject(new { Store = "fake", TransactionID = product.transactionID, Payload = "ThisIsFakeReceiptData" });
                    FakeStore.Paid.Add(product.transactionID);
                    // The result returned here is ignored, so Pending changes nothing in this
                    // stub; in Unity a Pending result leaves the transaction open until
                    // ConfirmPendingPurchase is called.
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                });
            }
            /// <summary>
            /// Empty in this stub, whereas Unity completes the pending transaction with the store
            /// here.
            /// </summary>
            public void ConfirmPendingPurchase(Product product) { }
            // Adds the products not known yet; answers on the next frame.
            public void FetchAdditionalProducts(HashSet<ProductDefinition> additional, Action successCallback, Action<InitializationFailureReason> failCallback)
            {
                products = new ProductCollection(products.all.Concat(additional.Where(d => products.WithID(d.id) == null).Select(d => new Product(d))));
                Engine.Post(() => successCallback?.Invoke());
            }
            public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }
            // Nothing to restore unless the store was paid.
            public void RestoreTransactions(Action<bool> callback) { Engine.Post(() => callback?.Invoke(FakeStore.Paid.Count > 0)); }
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
}
