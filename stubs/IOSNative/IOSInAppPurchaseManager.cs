// Stand-in for the iOS Native plugin's StoreKit billing (IOSInAppPurchaseManager and its results): purchases answer unpaid.
using System;
using System.Collections.Generic;

public enum InAppPurchaseState { Purchased, Restored, Deferred, Failed }

public class ISN_Error
{
    public ISN_Error(int code, string description) { Code = code; Description = description; }
    public int Code { get; private set; }
    public string Description { get; private set; }
}

public class ISN_Result
{
    public ISN_Result(bool succeeded, ISN_Error error = null) { IsSucceeded = succeeded; Error = error; }
    public bool IsSucceeded { get; private set; }
    public bool IsFailed { get { return !IsSucceeded; } }
    public ISN_Error Error { get; private set; }
}

public class IOSStoreKitResult : ISN_Result
{
    public IOSStoreKitResult(string productIdentifier, InAppPurchaseState state, ISN_Error error = null)
        : base(state != InAppPurchaseState.Failed, error)
    {
        ProductIdentifier = productIdentifier;
        State = state;
    }
    public string ProductIdentifier { get; private set; }
    public InAppPurchaseState State { get; private set; }
}

public class IOSStoreKitRestoreResult : ISN_Result
{
    public IOSStoreKitRestoreResult(bool succeeded, ISN_Error error = null) : base(succeeded, error) { }
}

public class IOSStoreKitVerificationResponse
{
    public int status;
    public string originalJSON;
}

public class IOSProductTemplate
{
    public string Id;
    public string LocalizedPrice;
}

// Answers at once: the store loads the product ids it was given; a purchase fails as cancelled unless a test paid for it.
public class IOSInAppPurchaseManager
{
    public const int SKErrorPaymentCancelled = 2, SKErrorStoreProductNotAvailable = 5;

    public static event Action<ISN_Result> OnStoreKitInitComplete;
    public static event Action<IOSStoreKitResult> OnTransactionComplete;
    public static event Action<IOSStoreKitRestoreResult> OnRestoreComplete;
    public static event Action<IOSStoreKitVerificationResponse> OnVerificationComplete;

    static IOSInAppPurchaseManager instance;
    static readonly Dictionary<string, string> prices = new Dictionary<string, string>();
    static bool payNext;

    readonly List<string> productIds = new List<string>();

    public static IOSInAppPurchaseManager Instance { get { return instance ?? (instance = new IOSInAppPurchaseManager()); } }

    public List<IOSProductTemplate> products { get; private set; }

    IOSInAppPurchaseManager() { products = new List<IOSProductTemplate>(); }

    public void addProductId(string productId) { if (!productIds.Contains(productId)) productIds.Add(productId); }

    public void loadStore()
    {
        products.Clear();
        foreach (var id in productIds)
        {
            string price;
            prices.TryGetValue(id, out price);
            products.Add(new IOSProductTemplate { Id = id, LocalizedPrice = price ?? "" });
        }
        if (OnStoreKitInitComplete != null) OnStoreKitInitComplete(new ISN_Result(true));
    }

    public void buyProduct(string productId)
    {
        IOSStoreKitResult result;
        if (!products.Exists(p => p.Id == productId))
            result = new IOSStoreKitResult(productId, InAppPurchaseState.Failed,
                new ISN_Error(SKErrorStoreProductNotAvailable, "Product not available"));
        else if (!payNext)
            result = new IOSStoreKitResult(productId, InAppPurchaseState.Failed,
                new ISN_Error(SKErrorPaymentCancelled, "Payment cancelled"));
        else
        {
            payNext = false;
            result = new IOSStoreKitResult(productId, InAppPurchaseState.Purchased);
        }
        if (OnTransactionComplete != null) OnTransactionComplete(result);
    }

    // Test controls.
    public static void SetProductPrice(string productId, string price) { prices[productId] = price; }
    public static void PayNextPurchase() { payNext = true; }

    public static void ResetStore()
    {
        prices.Clear();
        payNext = false;
        instance = null;
    }
}

public static class IOSNativePopUpManager
{
    public static readonly List<KeyValuePair<string, string>> Shown = new List<KeyValuePair<string, string>>(); // stand-in only

    public static void showMessage(string title, string message)
    {
        Shown.Add(new KeyValuePair<string, string>(title, message));
    }
}
