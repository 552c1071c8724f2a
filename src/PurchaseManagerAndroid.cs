/*
 * Static Android billing front end. init registers every product, hooks the billing events and
 * loads the store. Billing setup then requests product details, and isInited turns true only when
 * those details arrive. Every successful purchase is consumed at once, and the consume result
 * awards gears by product ID, saves upgrades and reports success or failure through
 * purchaseCallback, which InApp listens to.
 */
using UnityEngine;
using System.Collections.Generic;

public class PurchaseManagerAndroid : MonoBehaviour {

	public const string ANDROID_TEST_PURCHASED  = "android.test.purchased";

	public delegate void PurchaseCallback (bool result);

	public static PurchaseCallback purchaseCallback;

	private static Dictionary<string, int> gn;

	public static void init() {

		for (int i = 0; i < InApp.PURCHASE_TYPES.Length; i++) {
			
			AndroidInAppPurchaseManager.Instance.AddProduct(InApp.PURCHASE_TYPES[i]);
		}

		for (int i = 0; i < InApp.CHARACTER_TYPES.Length; i++) {
			
			AndroidInAppPurchaseManager.Instance.AddProduct(InApp.CHARACTER_TYPES[i]);
		}

		AndroidInAppPurchaseManager.Instance.AddProduct(ANDROID_TEST_PURCHASED);

		// Each handler is removed before it is added so that init can be called repeatedly. Both
		// InApp.Awake and InitPurchaseManager.Start call it, and a duplicate handler would award
		// gears twice.
		AndroidInAppPurchaseManager.ActionProductPurchased -= OnProductPurchased;

		AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;

		AndroidInAppPurchaseManager.ActionProductConsumed -= OnProductConsumed;

		AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;		

		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;

		AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;	

		string PART_1 = "YOUR_BASE64_PUBLIC_KEY_PART_1";
		
		string PART_2 = "YOUR_BASE64_PUBLIC_KEY_PART_2";
		
		string PART_3 = "YOUR_BASE64_PUBLIC_KEY_PART_3";
		
		// The three parts are joined in order into the key handed to loadStore.
		string base64EncodedPublicKey = PART_1 + PART_2 + PART_3;

		AndroidInAppPurchaseManager.Instance.loadStore(base64EncodedPublicKey);
	}


	public static void purchase(string type) {

		AndroidInAppPurchaseManager.Instance.purchase(type);
	}

	public static void consume(string SKU) {

		AndroidInAppPurchaseManager.Instance.consume(SKU);
	}
	

	private static bool _isInited = false;

	public static bool isInited 
	{
		get 
		{
			return _isInited;
		}
	}


	private static void OnBillingConnected(BillingResult result) {
		// The setup handler removes itself so that a later setup event cannot request product
		// details again.
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;		
		
		if(result.isSuccess) {
			
			AndroidInAppPurchaseManager.Instance.retrieveProducDetails();
			
			// The retrieved product details supply the prices that InApp reads once isInited is
			// true.
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished +=  OnRetrieveProductsFinished;
		}
		
		Debug.Log("Connection Response: " + result.response +  " " + result.message);
	}


	private static void OnRetrieveProductsFinished(BillingResult result) {
		//unsubscribe from event to avoid any bugs
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinished;

		if(result.isSuccess) {
			// Store is inited and ready, so we can change UI state
			_isInited = true;
			
			// If user has not consumed his products for some reason we want to do it
			CheckUnConsumedProducts();
		} else {

		}
		
		Debug.Log("Connection Response: " + result.response +  " " + result.message);
	}


	/*
	 * Some Products are consumables and if user not consume the, he/she could not be able to buy it again
	 */
	private static void CheckUnConsumedProducts() {
		// Gear packs still owned from an earlier session are consumed here. Consumption goes
		// through OnProductConsumed, so it awards their gears and fires purchaseCallback.
		for(int i = 0; i < InApp.PURCHASE_TYPES.Length; i++){
			if(AndroidInAppPurchaseManager.Instance.inventory.IsProductPurchased(InApp.PURCHASE_TYPES[i])) {
				AndroidInAppPurchaseManager.Instance.consume(InApp.PURCHASE_TYPES[i]);
			}
		}

		for(int i = 0; i < InApp.CHARACTER_TYPES.Length; i++){
			if(AndroidInAppPurchaseManager.Instance.inventory.IsProductPurchased(InApp.CHARACTER_TYPES[i])) {
				AndroidInAppPurchaseManager.Instance.purchase(InApp.CHARACTER_TYPES[i]);
			}
		}
	}

	
	private static void OnProductPurchased(BillingResult result) {
		if(result.isSuccess) {
			// A successful purchase grants nothing by itself; granting waits for the consume
			// result.
			OnProcessingPurchasedProduct(result.purchase);
		} else {
			AndroidMessage.Create("Product Purchase Failed", result.response.ToString() + " " + result.message);
		}
		
		Debug.Log("Purchased Response: " + result.response +  " " + result.message);
		Debug.Log(result.purchase.originalJson);
	}
	
	private static void OnProductConsumed(BillingResult result) {
		if(result.isSuccess) {
			OnProcessingConsumeProduct(result.purchase);

			// The callback runs after gears are added and saved, so listeners see the updated
			// total.
			if (purchaseCallback != null)
				purchaseCallback(true);
		} else {

			if (purchaseCallback != null)
				purchaseCallback(false);

			AndroidMessage.Create("Product Consume Failed", result.response.ToString() + " " + result.message);
		}
	}
	
	private static void OnProcessingConsumeProduct(GooglePurchaseTemplate purchase) {
		Debug.Log("Processing consumed product");

		// Example: small_gear_pack adds 400 and large_gear_pack adds 4000. Any other SKU adds
		// nothing, but upgrades are still saved.
		switch (purchase.SKU) 
		{
		    case "small_gear_pack" :

			    Upgrades.instance.AddGearsWithAnimation(400);

			    break;

		    case "medium_gear_pack" :

			    Upgrades.instance.AddGearsWithAnimation(1200);

			    break;

		    case "large_gear_pack" :

			    Upgrades.instance.AddGearsWithAnimation(4000);

				break;
		}

		Upgrades.instance.SaveUpgrades();
	}
	
	private static void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase) {

		AndroidInAppPurchaseManager.Instance.consume(purchase.SKU);
	}
}
