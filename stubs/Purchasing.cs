// Stand-in for the engine's in-app purchasing package (UnityEngine.Purchasing) and the app store
// behind it. It answers unpaid: a purchase fails unless a test's own call has set ApprovePurchases.
// Prices come from this stand-in's own price list, in the order the products are configured.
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

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public static class GooglePlay { public const string Name = "GooglePlay"; }
    public static class AppleAppStore { public const string Name = "AppleAppStore"; }

    public class IDs : IEnumerable
    {
        readonly Dictionary<string, string> ids = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores) ids[store] = id;
        }

        internal string For(string store, string fallback) => ids.TryGetValue(store, out string id) ? id : fallback;
        public IEnumerator GetEnumerator() => ids.GetEnumerator();
    }

    public class ProductDefinition
    {
        public string id;
        public string storeSpecificId;
        public ProductType type;
    }

    public class ProductMetadata
    {
        public string localizedPriceString;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public bool availableToPurchase;
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.Add(new Product
            {
                definition = new ProductDefinition { id = id, type = type, storeSpecificId = storeIDs.For(GooglePlay.Name, id) },
                metadata = new ProductMetadata { localizedPriceString = UnityPurchasing.prices[products.Count % UnityPurchasing.prices.Length] },
                availableToPurchase = true
            });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        internal static readonly string[] prices = { "$0.99", "$1.99", "$2.99", "$3.99", "$4.99" };
        static readonly HashSet<string> owned = new HashSet<string>();

        /// <summary>Host control, for a test's own call only: the store approves purchases.</summary>
        public static bool ApprovePurchases;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store { listener = listener };
            store.products.all.AddRange(builder.products);
            listener.OnInitialized(store, store);
        }

        internal static void Reset()
        {
            ApprovePurchases = false;
            owned.Clear();
        }

        // The store answers in a later frame, as a real store does.
        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            public IStoreListener listener;

            public ProductCollection products { get; } = new ProductCollection();

            public void InitiatePurchase(Product product) => Engine.Post(() =>
            {
                if (!ApprovePurchases)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                if (product.definition.type == ProductType.NonConsumable) owned.Add(product.definition.id);
                listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            });

            public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;

            public void RestoreTransactions(Action<bool> callback) => Engine.Post(() =>
            {
                foreach (Product p in products.all.Where(p => owned.Contains(p.definition.id)))
                    listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = p });
                callback(true);
            });
        }
    }
}
