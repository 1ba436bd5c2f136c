// Stand-in for Unity IAP (UnityEngine.Purchasing), as called by src/IAPManager.cs (TestIAPButtonComponent.cs and
// GUIManager.cs only import it). A billing stand-in with no store behind it and no money: UnityPurchasing.Initialize
// initialises at once (listener.OnInitialized) with the products the ConfigurationBuilder was given, none of them
// owned (no receipt, empty metadata). Every purchase answers unpaid: listener.OnPurchaseFailed(product,
// PurchaseFailureReason.PaymentDeclined). The store never says paid by itself: only a test can make it accept, with
// the test hook StandardPurchasingModule.SimulateAcceptPurchases = true (nothing in src/ or in this stand-in sets it);
// then InitiatePurchase gives the product a transaction id and receipt and calls listener.ProcessPurchase.
// Apple's RestoreTransactions answers false (nothing to restore). Written from what src/ calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum FakeStoreUIMode { StandardUser }
    public enum AndroidStore { GooglePlay }
    public enum ProductType { NonConsumable }
    public enum PurchaseProcessingResult { Complete }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum FastRegisterError { }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public interface IAppleExtensions
    {
        void RegisterPurchaseDeferredListener(Action<Product> callback);
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IGooglePlayConfiguration
    {
        void SetPublicKey(string key);
    }

    public class StandardPurchasingModule
    {
        static StandardPurchasingModule s_instance;

        /// <summary>TEST HOOK, set only by tests: while true the store accepts every purchase (ProcessPurchase with a
        /// receipt); while false (the default) every purchase answers OnPurchaseFailed(PaymentDeclined).</summary>
        public static bool SimulateAcceptPurchases { get; set; }

        public FakeStoreUIMode useFakeStoreUIMode { get; set; }
        public AndroidStore androidStore { get { return AndroidStore.GooglePlay; } }

        StandardPurchasingModule() { }

        public static StandardPurchasingModule Instance() { return s_instance ?? (s_instance = new StandardPurchasingModule()); }
    }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> m_storeToId = new Dictionary<string, string>();

        /// <summary>The product's id on each of the named stores.</summary>
        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores) m_storeToId[store] = id;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return m_storeToId.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ConfigurationBuilder
    {
        class GooglePlayConfiguration : IGooglePlayConfiguration
        {
            public string publicKey;
            public void SetPublicKey(string key) { publicKey = key; }
        }

        readonly GooglePlayConfiguration m_googlePlay = new GooglePlayConfiguration();
        internal readonly List<ProductDefinition> m_products = new List<ProductDefinition>();

        ConfigurationBuilder() { }

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        /// <summary>The store configuration asked for (only IGooglePlayConfiguration is there).</summary>
        public T Configure<T>() { return (T)(object)m_googlePlay; }

        public void AddProduct(string id, ProductType type, IDs storeIDs)
        {
            m_products.Add(new ProductDefinition(id, type, storeIDs));
        }
    }

    public class ProductDefinition
    {
        internal readonly ProductType m_type;
        internal readonly IDs m_storeIDs;

        public string id { get; private set; }

        internal ProductDefinition(string id, ProductType type, IDs storeIDs) { this.id = id; m_type = type; m_storeIDs = storeIDs; }
    }

    /// <summary>No store catalogue here: titles, descriptions and prices are empty.</summary>
    public class ProductMetadata
    {
        public string localizedTitle { get { return ""; } }
        public string localizedDescription { get { return ""; } }
        public string isoCurrencyCode { get { return ""; } }
        public decimal localizedPrice { get { return 0m; } }
        public string localizedPriceString { get { return ""; } }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get { return true; } }
        /// <summary>null until a purchase is accepted.</summary>
        public string transactionID { get; internal set; }
        /// <summary>null until a purchase is accepted.</summary>
        public string receipt { get; internal set; }
        public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }

        internal Product(ProductDefinition definition) { this.definition = definition; metadata = new ProductMetadata(); }
    }

    public class ProductCollection
    {
        readonly Product[] m_products;

        internal ProductCollection(Product[] products) { m_products = products; }

        public Product[] all { get { return m_products; } }

        /// <summary>The product with that id, else null.</summary>
        public Product WithID(string id) { return m_products.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    public static class UnityPurchasing
    {
        class StoreController : IStoreController
        {
            static int s_transactions;
            readonly IStoreListener m_listener;

            public ProductCollection products { get; private set; }

            public StoreController(IStoreListener listener, ConfigurationBuilder builder)
            {
                m_listener = listener;
                products = new ProductCollection(builder.m_products.Select(d => new Product(d)).ToArray());
            }

            /// <summary>Unpaid (OnPurchaseFailed, PaymentDeclined) unless a test set SimulateAcceptPurchases: then the
            /// product gets a transaction id and receipt and ProcessPurchase is called.</summary>
            public void InitiatePurchase(Product product)
            {
                if (!StandardPurchasingModule.SimulateAcceptPurchases)
                {
                    m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                product.transactionID = "simulated-transaction-" + (++s_transactions);
                product.receipt = "{\"Store\":\"simulated\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"\"}";
                m_listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
        }

        class ExtensionProvider : IExtensionProvider, IAppleExtensions
        {
            Action<Product> m_deferredListener;

            public T GetExtension<T>() { return (T)(object)this; }
            public void RegisterPurchaseDeferredListener(Action<Product> callback) { m_deferredListener = callback; }
            /// <summary>Nothing to restore: answers false.</summary>
            public void RestoreTransactions(Action<bool> callback) { callback?.Invoke(false); }
        }

        /// <summary>Initialises at once: listener.OnInitialized with the builder's products.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            listener.OnInitialized(new StoreController(listener, builder), new ExtensionProvider());
        }
    }
}
