// Stand-in for the Android Native plugin's Google Play billing (AndroidInAppPurchaseManager and its results): purchases answer unpaid.
using System;
using System.Collections.Generic;

public class BillingResult
{
    // Google Play billing response codes.
    public const int OK = 0, USER_CANCELED = 1;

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
}

public class GooglePurchaseTemplate
{
    public string SKU;
    public string originalJson;
}

public class GoogleProductTemplate
{
    public string price;
}

public class AndroidInventory
{
    internal readonly Dictionary<string, GoogleProductTemplate> products = new Dictionary<string, GoogleProductTemplate>();
    internal readonly Dictionary<string, GooglePurchaseTemplate> purchases = new Dictionary<string, GooglePurchaseTemplate>();

    public GoogleProductTemplate GetProductDetails(string SKU) { return products[SKU]; }
    public bool IsProductPurchased(string SKU) { return purchases.ContainsKey(SKU); }
}

// Setup, purchases and consumes answer at once; product details arrive on the next frame.
public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
    public static event Action<BillingResult> ActionBillingSetupFinished;
    public static event Action<BillingResult> ActionRetrieveProducsFinished;
    public static event Action<BillingResult> ActionProductPurchased;
    public static event Action<BillingResult> ActionProductConsumed;

    // The store's side: prices set by tests, whether the next purchase is paid.
    static readonly Dictionary<string, string> prices = new Dictionary<string, string>();
    static bool payNext;
    static int orders;

    readonly List<string> productIds = new List<string>();

    public AndroidInventory inventory { get; } = new AndroidInventory();

    public void AddProduct(string SKU) { if (!productIds.Contains(SKU)) productIds.Add(SKU); }

    public void loadStore(string base64EncodedPublicKey)
    {
        // The public key is ignored and setup reports success at once, without contacting Google
        // Play as the plugin does.
        ActionBillingSetupFinished?.Invoke(new BillingResult(BillingResult.OK, "Setup successful."));
    }

    public void retrieveProducDetails()
    {
        PlatformCallbacks.Later(() =>
        {
            foreach (var sku in productIds)
                inventory.products[sku] = new GoogleProductTemplate { price = prices.GetValueOrDefault(sku, "") };
            ActionRetrieveProducsFinished?.Invoke(new BillingResult(BillingResult.OK, "Inventory refresh successful."));
        });
    }

    // Unpaid, a purchase answers as cancelled by the player; paid, it is owned until consumed.
    public void purchase(string SKU)
    {
        BillingResult result;
        // No purchase dialog is shown. payNext alone decides the answer, while the plugin waits
        // for the player to act in Google Play.
        if (!payNext)
            result = new BillingResult(BillingResult.USER_CANCELED, "User canceled",
                new GooglePurchaseTemplate { SKU = SKU, originalJson = "{\"productId\":\"" + SKU + "\"}" });
        else
        {
            payNext = false;
            var p = new GooglePurchaseTemplate {
                SKU = SKU, originalJson = "{\"orderId\":\"GPA.0000-" + (++orders) + "\",\"productId\":\"" + SKU + "\",\"purchaseState\":0}" };
            inventory.purchases[SKU] = p;
            result = new BillingResult(BillingResult.OK, "Success", p);
        }
        ActionProductPurchased?.Invoke(result);
    }

    public void consume(string SKU)
    {
        GooglePurchaseTemplate p;
        // Consuming a SKU that is not owned still answers OK with a null purchase, whereas Google
        // Play billing answers with an item-not-owned error.
        inventory.purchases.Remove(SKU, out p);
        ActionProductConsumed?.Invoke(new BillingResult(BillingResult.OK, "Successful consume of sku " + SKU, p));
    }

    // Test controls.
    public static void SetProductPrice(string SKU, string price) { prices[SKU] = price; }
    public static void PayNextPurchase() { payNext = true; }

    public static void ResetStore()
    {
        prices.Clear();
        payNext = false;
        DropInstance();
    }
}
