// Stand-in for the Unity IAP billing service. Every purchase answers unpaid (PaymentDeclined) unless a
// test's own call sets UnityPurchasing.nextAnswer for the next one; set-up with no product fails.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public enum PurchaseProcessingResult { Complete, Pending }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }

    public static class GooglePlay { public const string Name = "GooglePlay"; }

    public class IDs : IEnumerable
    {
        Dictionary<string, string> storeIds = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (var store in stores) storeIds[store] = id;
        }

        public IEnumerator GetEnumerator() { return storeIds.GetEnumerator(); }
    }

    public interface IGooglePlayConfiguration
    {
        void SetPublicKey(string key);
    }

    public class StandardPurchasingModule : IGooglePlayConfiguration
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }

        public void SetPublicKey(string key) { }
    }

    public class ConfigurationBuilder
    {
        internal StandardPurchasingModule module;
        internal List<Product> products = new List<Product>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            var builder = new ConfigurationBuilder();
            builder.module = module;
            return builder;
        }

        public T Configure<T>() { return (T)(object)module; }

        /// <summary>
        /// The product type and store IDs are dropped here; Unity keeps both on the product's
        /// definition.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            var product = new Product();
            product.definition = new ProductDefinition();
            product.definition.id = id;
            products.Add(product);
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id;
    }

    public class Product
    {
        public ProductDefinition definition;
        public bool availableToPurchase = true;
    }

    public class ProductCollection
    {
        internal List<Product> all;

        public Product WithID(string id) { return all.Find(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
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

    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public enum StoreAnswer { Unpaid, Cancelled, Paid }

    public static class UnityPurchasing
    {
        /// <summary>The store's answer to the next purchase; only a test sets it, and it goes back to Unpaid.</summary>
        public static StoreAnswer nextAnswer = StoreAnswer.Unpaid;

        /// <summary>
        /// The listener is called before this returns; Unity answers asynchronously, after it has
        /// reached the store.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            var store = new Store();
            store.listener = listener;
            store.products = new ProductCollection();
            store.products.all = builder.products;
            listener.OnInitialized(store, store);
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            internal IStoreListener listener;
            public ProductCollection products { get; internal set; }

            public void InitiatePurchase(Product product)
            {
                var answer = nextAnswer;
                nextAnswer = StoreAnswer.Unpaid;
                if (answer == StoreAnswer.Paid)
                {
                    var args = new PurchaseEventArgs();
                    args.purchasedProduct = product;
                    listener.ProcessPurchase(args);
                    return;
                }
                listener.OnPurchaseFailed(product, answer == StoreAnswer.Cancelled ? PurchaseFailureReason.UserCancelled : PurchaseFailureReason.PaymentDeclined);
            }

            public T GetExtension<T>() { return (T)(object)this; }

            /// <summary>
            /// Reports success at once without any store; Unity's Apple extension first asks the
            /// App Store to restore purchases.
            /// </summary>
            public void RestoreTransactions(Action<bool> callback) { callback(true); }
        }
    }
}
