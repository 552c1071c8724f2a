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
    public bool IsSucceeded { get; internal set; }
    public ISN_Error Error { get; internal set; }
}

public class IOSStoreKitResult : ISN_Result
{
    public string ProductIdentifier { get; internal set; }
    public InAppPurchaseState State { get; internal set; }
}

public class IOSStoreKitRestoreResult : ISN_Result { }

public class IOSStoreKitVerificationResponse
{
    public string originalJSON;
}

// Answers at once: the store loads the product ids it was given; a purchase fails as cancelled.
// Restores and receipt verifications are never answered: the game asks for neither.
public class IOSInAppPurchaseManager
{
    public static event Action<ISN_Result> OnStoreKitInitComplete;
    public static event Action<IOSStoreKitResult> OnTransactionComplete;
    public static event Action<IOSStoreKitRestoreResult> OnRestoreComplete;
    public static event Action<IOSStoreKitVerificationResponse> OnVerificationComplete;

    static IOSInAppPurchaseManager instance;

    readonly List<string> productIds = new List<string>();

    public static IOSInAppPurchaseManager Instance { get { return instance ?? (instance = new IOSInAppPurchaseManager()); } }

    public List<string> products { get; private set; } // the ids loaded by loadStore

    public void addProductId(string productId) { productIds.Add(productId); }

    public void loadStore()
    {
        products = new List<string>(productIds);
        OnStoreKitInitComplete?.Invoke(new ISN_Result { IsSucceeded = true });
    }

    public void buyProduct(string productId)
    {
        OnTransactionComplete?.Invoke(new IOSStoreKitResult
        {
            ProductIdentifier = productId, State = InAppPurchaseState.Failed,
            Error = new ISN_Error(2, "Payment cancelled") // SKErrorPaymentCancelled
        });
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
