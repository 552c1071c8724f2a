// Stand-in for the Android Native plugin's Google Play billing (AndroidInAppPurchaseManager and its results): purchases answer unpaid.
using System;
using System.Collections.Generic;

public class BillingResult
{
    // Google Play billing response codes.
    public const int OK = 0, USER_CANCELED = 1, BILLING_UNAVAILABLE = 3, ITEM_UNAVAILABLE = 4,
        ITEM_ALREADY_OWNED = 7, ITEM_NOT_OWNED = 8;

    public BillingResult(int response, string message, GooglePurchaseTemplate purchase = null)
    {
        this.response = response;
        this.message = message;
        this.purchase = purchase;
    }

    public int response { get; private set; }
    public string message { get; private set; }
    public GooglePurchaseTemplate purchase { get; private set; }
    public bool isSuccess { get { return response == OK; } }
    public bool isFailure { get { return !isSuccess; } }
}

public class GooglePurchaseTemplate
{
    public string SKU;
    public string orderId;
    public string token;
    public string originalJson;
}

public class GoogleProductTemplate
{
    public string SKU;
    public string price;
}

public class AndroidInventory
{
    internal readonly Dictionary<string, GoogleProductTemplate> products = new Dictionary<string, GoogleProductTemplate>();
    internal readonly Dictionary<string, GooglePurchaseTemplate> purchases = new Dictionary<string, GooglePurchaseTemplate>();

    public GoogleProductTemplate GetProductDetails(string SKU)
    {
        GoogleProductTemplate p;
        return products.TryGetValue(SKU, out p) ? p : null;
    }

    public bool IsProductPurchased(string SKU) { return purchases.ContainsKey(SKU); }
}

// Setup and purchases answer at once; product details arrive on the next frame.
public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
    public static event Action<BillingResult> ActionBillingSetupFinished;
    public static event Action<BillingResult> ActionRetrieveProducsFinished;
    public static event Action<BillingResult> ActionProductPurchased;
    public static event Action<BillingResult> ActionProductConsumed;

    // The store's side: prices set by tests, purchases owned by the player, whether the next purchase is paid.
    static readonly Dictionary<string, string> prices = new Dictionary<string, string>();
    static readonly Dictionary<string, GooglePurchaseTemplate> owned = new Dictionary<string, GooglePurchaseTemplate>();
    static bool payNext;
    static int orders;

    readonly List<string> productIds = new List<string>();
    bool connected;

    public AndroidInAppPurchaseManager() { inventory = new AndroidInventory(); }

    public AndroidInventory inventory { get; private set; }

    public void AddProduct(string SKU) { if (!productIds.Contains(SKU)) productIds.Add(SKU); }

    public void loadStore(string base64EncodedPublicKey)
    {
        connected = true;
        Raise(ActionBillingSetupFinished, new BillingResult(BillingResult.OK, "Setup successful."));
    }

    public void retrieveProducDetails()
    {
        PlatformCallbacks.Later(() =>
        {
            if (!connected) { Raise(ActionRetrieveProducsFinished, new BillingResult(BillingResult.BILLING_UNAVAILABLE, "Billing service unavailable")); return; }
            foreach (var sku in productIds)
            {
                string price;
                prices.TryGetValue(sku, out price);
                inventory.products[sku] = new GoogleProductTemplate { SKU = sku, price = price ?? "" };
                GooglePurchaseTemplate p;
                if (owned.TryGetValue(sku, out p)) inventory.purchases[sku] = p;
            }
            Raise(ActionRetrieveProducsFinished, new BillingResult(BillingResult.OK, "Inventory refresh successful."));
        });
    }

    public void purchase(string SKU)
    {
        GooglePurchaseTemplate p;
        BillingResult result;
        if (!connected)
            result = new BillingResult(BillingResult.BILLING_UNAVAILABLE, "Billing service unavailable", Attempt(SKU));
        else if (!productIds.Contains(SKU))
            result = new BillingResult(BillingResult.ITEM_UNAVAILABLE, "Item unavailable", Attempt(SKU));
        else if (owned.TryGetValue(SKU, out p))
            result = new BillingResult(BillingResult.ITEM_ALREADY_OWNED, "Item already owned", p);
        else if (!payNext)
            result = new BillingResult(BillingResult.USER_CANCELED, "User canceled", Attempt(SKU));
        else
        {
            payNext = false;
            string order = "GPA.0000-" + (++orders);
            p = new GooglePurchaseTemplate {
                SKU = SKU, orderId = order, token = "token-" + orders,
                originalJson = "{\"orderId\":\"" + order + "\",\"productId\":\"" + SKU + "\",\"purchaseState\":0}" };
            owned[SKU] = inventory.purchases[SKU] = p;
            result = new BillingResult(BillingResult.OK, "Success", p);
        }
        Raise(ActionProductPurchased, result);
    }

    public void consume(string SKU)
    {
        GooglePurchaseTemplate p;
        BillingResult result;
        if (connected && owned.TryGetValue(SKU, out p))
        {
            owned.Remove(SKU);
            inventory.purchases.Remove(SKU);
            result = new BillingResult(BillingResult.OK, "Successful consume of sku " + SKU, p);
        }
        else
            result = new BillingResult(BillingResult.ITEM_NOT_OWNED, "Item not owned", Attempt(SKU));
        Raise(ActionProductConsumed, result);
    }

    static GooglePurchaseTemplate Attempt(string SKU)
    {
        return new GooglePurchaseTemplate { SKU = SKU, originalJson = "{\"productId\":\"" + SKU + "\"}" };
    }

    static void Raise(Action<BillingResult> action, BillingResult result) { if (action != null) action(result); }

    // Test controls.
    public static void SetProductPrice(string SKU, string price) { prices[SKU] = price; }
    public static void PayNextPurchase() { payNext = true; }

    public static void ResetStore()
    {
        prices.Clear();
        owned.Clear();
        payNext = false;
        DropInstance();
    }
}
