// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that lists the configured products and answers purchases unpaid.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum PurchaseProcessingResult { Complete }
    public enum InitializationFailureReason { }
    public enum PurchaseFailureReason { UserCancelled }

    public interface IAppleExtensions { void RestoreTransactions(Action<bool> callback); }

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
        void InitiatePurchase(string productId);
    }

    public interface IExtensionProvider { T GetExtension<T>(); }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        internal ProductType type;
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public bool hasReceipt { get; internal set; }
    }

    public class ProductCollection
    {
        public Product[] all { get; internal set; }
        /// <summary>
        /// An unknown id throws here, because First finds no match, while Unity IAP's WithID
        /// returns null.
        /// </summary>
        public Product WithID(string id) { return all.First(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        /// <summary>
        /// The module argument is ignored, and each call returns a new, empty builder.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition { id = id, type = type });
            return this;
        }
    }

    // Initialization answers on the next frame, purchases at once.
    public static class UnityPurchasing
    {
        // The store's side: test-set prices, non-consumables the player owns, whether the next purchase is paid.
        static readonly Dictionary<string, string> prices = new Dictionary<string, string>();
        static readonly HashSet<string> owned = new HashSet<string>();
        static bool payNext;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            PlatformCallbacks.Later(() =>
            {
                var store = new Store { listener = listener, products = new ProductCollection { all = builder.products.Select(d => new Product {
                    definition = d, metadata = new ProductMetadata { localizedPriceString = prices.GetValueOrDefault(d.id, "") },
                    hasReceipt = owned.Contains(d.id) }).ToArray() } };
                listener.OnInitialized(store, store);
            });
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            internal IStoreListener listener;
            public ProductCollection products { get; internal set; }

            public void InitiatePurchase(string productId)
            {
                var product = products.WithID(productId);
                // Unless PayNextPurchase was called, every purchase fails as cancelled by the
                // user. A paid purchase is delivered at once, inside this call, not later from the
                // store.
                if (!payNext) { listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled); return; }
                payNext = false;
                product.hasReceipt = true;
                Deliver(product);
            }

            // A non-consumable stays owned; a consumable's receipt is spent once processed.
            void Deliver(Product product)
            {
                var consumable = product.definition.type == ProductType.Consumable;
                if (!consumable) owned.Add(product.definition.id);
                listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                if (consumable) product.hasReceipt = false;
            }

            public T GetExtension<T>() { return (T)(object)this; }

            public void RestoreTransactions(Action<bool> callback)
            {
                foreach (var p in products.all.Where(p => owned.Contains(p.definition.id))) Deliver(p);
                // Restore always reports success and replays ProcessPurchase for every owned
                // non-consumable before the callback runs.
                callback(true);
            }
        }

        // Test controls.
        public static void SetProductPrice(string productId, string price) { prices[productId] = price; }
        public static void PayNextPurchase() { payNext = true; }

        public static void Reset()
        {
            prices.Clear();
            owned.Clear();
            payNext = false;
        }
    }
}
