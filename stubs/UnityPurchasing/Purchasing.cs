// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that lists the configured products and answers purchases unpaid.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid,
        UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown
    }

    public interface IPurchasingModule { }
    public interface IStoreExtension { }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }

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

    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() { return instance; }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
        public string id { get; private set; }
        public ProductType type { get; private set; }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string priceString) { localizedPriceString = priceString; }
        public string localizedPriceString { get; private set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata) { this.definition = definition; this.metadata = metadata; }
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
        public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] all) { this.all = all; }
        public Product[] all { get; private set; }
        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
        public Product purchasedProduct { get; private set; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (!products.Exists(p => p.id == id)) products.Add(new ProductDefinition(id, type));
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
        static int transactions;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var defs = builder.products.ToArray();
            PlatformCallbacks.Later(() =>
            {
                if (defs.Length == 0) { listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable); return; }
                var store = new Store(listener, defs.Select(d =>
                {
                    string price;
                    prices.TryGetValue(d.id, out price);
                    var p = new Product(d, new ProductMetadata(price ?? ""));
                    if (owned.Contains(d.id)) p.receipt = Receipt(d.id, "restored");
                    return p;
                }).ToArray());
                listener.OnInitialized(store, store);
            });
        }

        static string Receipt(string id, string transaction)
        {
            return "{\"Store\":\"fake\",\"TransactionID\":\"" + transaction + "\",\"Payload\":\"" + id + "\"}";
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;
            public Store(IStoreListener listener, Product[] all) { this.listener = listener; products = new ProductCollection(all); }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(string productId)
            {
                var product = products.WithID(productId);
                if (product == null) { listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable); return; }
                if (!payNext) { listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled); return; }
                payNext = false;
                product.transactionID = "T" + (++transactions);
                product.receipt = Receipt(productId, product.transactionID);
                Deliver(product);
            }

            void Deliver(Product product)
            {
                var consumable = product.definition.type == ProductType.Consumable;
                if (!consumable) owned.Add(product.definition.id);
                if (listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete && consumable)
                    product.receipt = null;
            }

            public T GetExtension<T>() where T : IStoreExtension { return this is T ? (T)(object)this : default(T); }

            public void RestoreTransactions(Action<bool> callback)
            {
                foreach (var p in products.all.Where(p => owned.Contains(p.definition.id))) Deliver(p);
                if (callback != null) callback(true);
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
