/*
 * Opens a gear-conversion dialog and hides its own button when there are too few gears to convert
 * even one step.
 */
using UnityEngine;
using Menus;

public class CreateDialog : MonoBehaviour
{
	[SerializeField]
	private GameObject gObject;
	private GameObject instance;

	// Use this for initialization
	void Start ()
	{
		updateButtonStatus();
	}
	
	public void OnClick ()
	{
		gObject.SetActive(true);

	}

	public void updateButtonStatus()
	{
		// This only ever hides the button; nothing here turns it back on.
		if (Upgrades.instance.gears < gObject.GetComponent<GearsToCoinsDialog>().amountPerStep) {
			gameObject.SetActive(false);
		}
	}

}
