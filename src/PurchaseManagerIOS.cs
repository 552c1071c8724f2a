/*
 * Static iOS StoreKit front end, parallel to the Android manager. init registers all product IDs
 * and StoreKit event handlers once, then loads the store on every call. Completed or restored
 * transactions award gears by product ID, fire purchaseCallback and save upgrades. Failures are
 * logged and shown in a native popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class PurchaseManagerIOS : MonoBehaviour {

    public delegate void PurchaseCallback(bool result);

    public static PurchaseCallback purchaseCallback;

    private static Dictionary<string, int> go;

    private static bool IsInitialized = false;

    public static void init()
    {
        // The flag stops product IDs and event handlers from being added twice, which would award
        // gears more than once per transaction. loadStore below still runs on each call.
        if (!IsInitialized)
        {
            for (int i = 0; i < InApp.PURCHASE_TYPES.Length; i++)
            {
                IOSInAppPurchaseManager.Instance.addProductId(InApp.PURCHASE_TYPES[i]);
            }

            for (int i = 0; i < InApp.CHARACTER_TYPES.Length; i++)
            {
                IOSInAppPurchaseManager.Instance.addProductId(InApp.CHARACTER_TYPES[i]);
            }

            IOSInAppPurchaseManager.OnVerificationComplete += HandleOnVerificationComplete;
            IOSInAppPurchaseManager.OnStoreKitInitComplete += OnStoreKitInitComplete;
            IOSInAppPurchaseManager.OnTransactionComplete += OnTransactionComplete;
            IOSInAppPurchaseManager.OnRestoreComplete += OnRestoreComplete;

            IsInitialized = true;
        }

        IOSInAppPurchaseManager.Instance.loadStore();
    }

    public static void buyItem(string productId)
    {
        IOSInAppPurchaseManager.Instance.buyProduct(productId);
    }

    private static void UnlockProducts(string productIdentifier)
    {
        switch (productIdentifier)
        {
            case "small_gear_pack":

                Upgrades.instance.AddGearsWithAnimation(400);

                break;

            case "medium_gear_pack":

                Upgrades.instance.AddGearsWithAnimation(1200);

                break;

            case "large_gear_pack":

                Upgrades.instance.AddGearsWithAnimation(4000);

                break;
        }

        // The callback fires for every product ID, including ones the switch ignores, and fires
        // before the save.
        if (purchaseCallback != null)
            purchaseCallback(true);

        Upgrades.instance.SaveUpgrades();
    }

    private static void OnTransactionComplete(IOSStoreKitResult response)
    {

        Debug.Log("OnTransactionComplete: " + response.ProductIdentifier);

        Debug.Log("OnTransactionComplete: state: " + response.State);

        switch (response.State)
        {
            case InAppPurchaseState.Purchased:
            // Restored is handled the same as Purchased, so a restored pack awards its gears
            // again.
            case InAppPurchaseState.Restored:

                UnlockProducts(response.ProductIdentifier);

                break;
            // Deferred purchases are awaiting approval and change nothing until a later
            // transaction event.
            case InAppPurchaseState.Deferred:

                break;
            case InAppPurchaseState.Failed:

                Debug.Log("Transaction failed with error, code: " + response.Error.Code);
                Debug.Log("Transaction failed with error, description: " + response.Error.Description);

                break;
        }


        // Only the Failed state is shown to the user; the other states show no popup.
        if (response.State == InAppPurchaseState.Failed)
        {
            IOSNativePopUpManager.showMessage("Transaction Failed", "Error code: " + response.Error.Code + "\nError description:" + response.Error.Description);
        }
        else
        {
        }
    }

    private static void OnRestoreComplete(IOSStoreKitRestoreResult res)
    {
        if (res.IsSucceeded)
        {
        }
        else
        {
            // A failed restore shows the error code as the title and its description as the
            // message.
            IOSNativePopUpManager.showMessage("Error: " + res.Error.Code, res.Error.Description);
        }
    }

    private static void HandleOnVerificationComplete(IOSStoreKitVerificationResponse response)
    {
        Debug.Log("ORIGINAL JSON: " + response.originalJSON);
    }

    private static void OnStoreKitInitComplete(ISN_Result result)
    {
        if (result.IsSucceeded)
        {
            // On success this only logs how many products the store returned.
            Debug.Log("StoreKit Init Succeeded Available products count: " + IOSInAppPurchaseManager.Instance.products.Count);
        }
        else
        {
        }
    }
}
