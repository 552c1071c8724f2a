/*
 * Drives a store panel. Once the Android purchase manager reports it is ready, the panel fills its
 * button labels with store prices, and a click starts a purchase of the product at the chosen
 * index. The result comes back through the manager's static purchaseCallback and is forwarded to
 * returnObject by SendMessage. Cancelling forwards a failure message and destroys the panel's
 * parent. A click cooldown blocks repeated purchase requests.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class InApp : MonoBehaviour {

	/// <summary>
	/// Indices here line up with purchaseButtons, buttonsText and the index passed to Purchase, so
	/// the order matters.
	/// </summary>
	public static string[] PURCHASE_TYPES  = new string[]{"small_gear_pack", "medium_gear_pack" ,"large_gear_pack"};

	public static string[] CHARACTER_TYPES = new string[]{"pimp_golden_white"};

	[SerializeField]

	private bool isCharacterSelect;

	[SerializeField]

	private List<Button> purchaseButtons;

	[SerializeField]

	private List<Text> buttonsText;
	
	private bool inited;

	public GameObject returnObject;

	[HideInInspector]

	public string goldPriceString = "Loading";

	/// <summary>
	/// Counts down three times faster than real time, so the initial 2.0 blocks clicks for about
	/// 0.67 s and the 15.0 set after a purchase blocks them for 5 s.
	/// </summary>
	private float ClickTimeOut = 2.0f;
	
	void Awake() 
	{
		inited = false;

		PurchaseManagerAndroid.init();
	}
	
	private void Init()
	{

		PurchaseManagerAndroid.purchaseCallback += OnPurchaseSucces;

		if (!isCharacterSelect) 
		{

			for (int i = 0; i < purchaseButtons.Count; i++) 
			{

				buttonsText[i].text = AndroidInAppPurchaseManager.Instance.inventory.GetProductDetails(PURCHASE_TYPES[i]).price;

				purchaseButtons[i].interactable = true;
			}
		} 
		else 
		{
			goldPriceString = AndroidInAppPurchaseManager.Instance.inventory.GetProductDetails(CHARACTER_TYPES[0]).price;
		}
	} 

	public void OnDestroy() 
	{

		// The callback is static, so this handler must be removed or it would keep receiving calls
		// after the panel is destroyed.
		PurchaseManagerAndroid.purchaseCallback -= OnPurchaseSucces;
	}
	
	private void OnPurchaseSucces(bool result)
	{

		if (returnObject)
			returnObject.SendMessage("OnPurchaseSucces", SendMessageOptions.DontRequireReceiver);
	}
	
	public void OnPurchaseCancel() 
	{

		if (returnObject)
			returnObject.SendMessage("OnPurchaseFailed", SendMessageOptions.DontRequireReceiver);
		
		Destroy(transform.parent.gameObject);
	}
	
	private void Update()
	{
		if (ClickTimeOut > 0.0f) ClickTimeOut -= Time.deltaTime * 3;

		// Init runs once, on the first frame the manager reports readiness, because prices are
		// only available after product details have been retrieved.
		if (inited) 
			return;
		
		if (PurchaseManagerAndroid.isInited) 
		{
			inited = true;
			
			Init();
		}
	}
	
	public void Purchase (int purchaseType) 
	{
		Debug.Log("purchasing");

		if (ClickTimeOut <= 0.0f) 
		{
			string type;

		    type = isCharacterSelect ? CHARACTER_TYPES[purchaseType] : PURCHASE_TYPES[purchaseType];

			if (PurchaseManagerAndroid.isInited) 
				
			    AndroidInAppPurchaseManager.Instance.purchase(type);

			else 
				
				AndroidMessage.Create("Error", "PaymentManagerExample not yet inited");

			ClickTimeOut = 15.0f;
		}
	}

	public void AndroidSuccessPurchase () 
	{
		if (PurchaseManagerAndroid.isInited) 
			
			AndroidInAppPurchaseManager.Instance.purchase(PurchaseManagerAndroid.ANDROID_TEST_PURCHASED);
		
		else 
			
			AndroidMessage.Create("Error", "PaymentManagerExample not yet inited");
	}
}
