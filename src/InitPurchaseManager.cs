/*
 * Starts Android store setup when the scene starts, without any purchase UI.
 */
using UnityEngine;

public class InitPurchaseManager : MonoBehaviour {

	// Use this for initialization
	void Start () {

		PurchaseManagerAndroid.init();
	}
}
