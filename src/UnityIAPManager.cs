/*
 * Sells gear packs as consumables and two one-off items through Unity Purchasing, and shows their
 * localized prices in UI text. The store controller and the initialized flag are static, so the
 * first instance starts initialization and later instances reuse the controller by calling
 * OnInitialized themselves from Awake. Purchases arrive in ProcessPurchase: gear packs add gears
 * directly, while other ids, and every id on the character selection screen, go to
 * onPurchaseSuccess. Outside that screen, Start subscribes OnPurchaseSuccess, which stores the
 * unlock flags in SecurePlayerPrefs. The Buy methods and RestorePurchases need initialization to
 * have finished, because controller and extensions are set only in OnInitialized.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UnityEngine.UI;

// Deriving from IStoreListener enables it to receive messages from Unity Purchasing.
public class UnityIAPManager : MonoBehaviour, IStoreListener
{
    public delegate void PurchaseSuccessDelegate(string id);
    /// <summary>
    /// Stays true for the rest of the session once any instance has initialized, letting later
    /// scenes skip UnityPurchasing.Initialize.
    /// </summary>
    static bool initialized = false;

    private static IStoreController controller;
    private static IExtensionProvider extensions;

    [SerializeField]
    private List<Text> buttonsText;
    [SerializeField]
    private Text removeAdsPriceTag;
    
    /// <summary>
    /// Holds one localized price string per product, in controller.products.all order, and is
    /// rebuilt on every OnInitialized call.
    /// </summary>
    private List<string> prices;

    [HideInInspector]
    public string goldPriceString = "Loading"; // price to be shown on the character select screen

    // Product identifiers for all products capable of being purchased.
    public static string[] PURCHASE_TYPES = new string[] {"small_gear_pack", "medium_gear_pack", "large_gear_pack" };

    public static string[] NONCONSUMABLES = new string[] { "pimp_golden_white", "removeads"};

    /// <summary>
    /// Fired with a product id for purchases that bypass the gear-pack switch, and by BuyPimp and
    /// RemoveAds when a receipt already exists.
    /// </summary>
    public PurchaseSuccessDelegate onPurchaseSuccess;

    private static Dictionary<string,int> gk;

    // Use this for initialization
    void Awake()
    {
        if (initialized)
        {
            OnInitialized(controller, extensions);
        }
        else
        {
			var module = StandardPurchasingModule.Instance ();

			// The ConfigurationBuilder constructor takes references to implementations of IPurchasingModule for different stores.
			var builder = ConfigurationBuilder.Instance (module);

            // Add a product to sell / restore by way of its identifier, associating the general identifier
            // with its store-specific identifiers.
            for (int i = 0; i < PURCHASE_TYPES.Length; i++) builder.AddProduct(PURCHASE_TYPES[i], ProductType.Consumable);

            // Non-consumables are bought once and keep a receipt, which BuyPimp and RemoveAds
            // check before charging.
            for (int i = 0; i < NONCONSUMABLES.Length; i++) builder.AddProduct(NONCONSUMABLES[i], ProductType.NonConsumable);

            // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
            // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
            UnityPurchasing.Initialize(this, builder);
        }

    }

    // Use this for initialization
    void Start()
    {
        // On the character selection screen this handler is left out, so only outside subscribers
        // react to purchases there.
        if (Application.loadedLevelName != "CharacterSelectionScreen")
            onPurchaseSuccess += OnPurchaseSuccess;
    }


    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        initialized = true;
        UnityIAPManager.controller = controller;
        UnityIAPManager.extensions = extensions;

        prices = new List<string>();

        foreach (var product in controller.products.all)
        {
            prices.Add(product.metadata.localizedPriceString);
        }

        // Prices are read by position: buttonsText[i] takes prices[i], so buttonsText must not
        // outnumber the products, and the fixed slots 3 and 4 need at least four and five
        // products.
        if (Application.loadedLevelName == "CharacterSelectionScreen")
        {
            goldPriceString = prices[3];
        }
        else
        {
            for (int i = 0; i < buttonsText.Count; i++)
            {
                buttonsText[i].text = prices[i];
            }
            removeAdsPriceTag.text = prices[4];
        }
    }

    public void BuyPimp()
    {
        // An existing receipt means the item is already owned, so success is reported again
        // without a new charge.
        if (controller.products.WithID("pimp_golden_white").hasReceipt)
        {
            if (onPurchaseSuccess != null)
                onPurchaseSuccess("pimp_golden_white");
        }
        else
        {
            controller.InitiatePurchase("pimp_golden_white");
        }
    }

    public void RemoveAds()
    {
        if (controller.products.WithID("removeads").hasReceipt)
        {
            if (onPurchaseSuccess != null)
                onPurchaseSuccess("removeads");
        }
        else
        {
            controller.InitiatePurchase("removeads");
        }
    }

    public void BuyGears(int package)
    {
        // package indexes PURCHASE_TYPES, so it must be 0, 1 or 2; for example, 1 buys
        // medium_gear_pack.
        string id = PURCHASE_TYPES[package];
        Debug.Log("Purchasing IAP " + id);
        controller.InitiatePurchase(id);
    }

    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!initialized)
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
           Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = extensions.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // OnTransactionsRestored, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions(OnTransactionsRestored);
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    private void OnTransactionsRestored(bool success)
    {
        Debug.Log("Transactions restored.");
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        return;
    }

    /// <summary>
    /// Persists the unlock for the two non-consumables; any other id is ignored here.
    /// </summary>
    private void OnPurchaseSuccess(string id)
    {
        if (id == "removeads")
        {
            SecurePlayerPrefs.SetBool("removeads", true);
        }
        else if (id == "pimp_golden_white")
        {
            SecurePlayerPrefs.SetBool("CharacterUnlockedPimp", true);
        }
    }

    /// <summary>
    /// On the character selection screen every id goes straight to onPurchaseSuccess, gear packs
    /// included, so no gears are added from that screen.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        // A product has been purchased by this user.

        if (Application.loadedLevelName == "CharacterSelectionScreen")
        {
            if (onPurchaseSuccess != null)
                onPurchaseSuccess(e.purchasedProduct.definition.id);
        }
        else
        {
            switch (e.purchasedProduct.definition.id)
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
                default:
                    if(onPurchaseSuccess != null)
                        onPurchaseSuccess(e.purchasedProduct.definition.id);
                    break;
            }
        }
        // Complete tells Unity Purchasing the purchase is finished, so it is not delivered again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log("Purchase failed for reason: " + p);
    }
}
