/*
 * Handles one upgrade row in the garage. The level is stored per upgrade type, under the type's
 * name, in the secure prefs. upgradeCosts[level] is the price of the next level, and the last
 * index means fully upgraded. Buying takes coins and raises the level, then updates the stored
 * level, the shared upgrade state, the cost label and the progress bar. When coins fall short, a
 * funds dialog opens over the scroll view, and the scroll view stays frozen until the dialog's
 * callback destroys that dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using Menus;

namespace Menus
{
	public class Upgrade : MonoBehaviour
	{
		[SerializeField]
		private RectTransform progressBar;
		[SerializeField]
		private GameObject fundsDialog;
		// for every value, set a new upgrade cost. 0 is the first level cost.
		[SerializeField]
		private int[] upgradeCosts;
		private float minSize;
		[SerializeField] int value;
		[SerializeField] private int maxValue = 4;
		public AudioClip garageUpgradeSound;
		private AudioSource audio;

		[SerializeField]
		private UpgradeType upgrade;
	
		[SerializeField]
		private Text costText;
		public CurrencyUpdater currencyUpdater;
		private Image currSprite;
		private GameObject fund;

		// Use this for initialization
		void Start ()
		{
			audio = GetComponent<AudioSource>();
			// A missing key reads as level 0 here, and that level is used directly as an index
			// into upgradeCosts.
			value = SecurePlayerPrefs.GetInt(upgrade.ToString());
			Upgrades.instance.ModifyCurrentUpgradeCost(upgrade, upgradeCosts[value]);
			Upgrades.instance.SaveUpgrades();
			// Each level adds an equal share of the bar's full width. A 400-wide bar with maxValue
			// 4 grows by 100 per level.
			minSize = progressBar.sizeDelta.x / maxValue;
			currSprite = costText.GetComponentInChildren<Image>();
			UpdateGraphics();
		}

		public void ShowInsufficientFundsDialog()
		{
			// The scroll view is expected three levels up the hierarchy; it is frozen so it can't
			// scroll behind the dialog.
			transform.parent.parent.parent.GetComponent<ScrollRect>().enabled = false;
			fund = Instantiate(fundsDialog);
			fund.GetComponent<RectTransform>().SetParent(transform.parent.parent.parent.transform, false);
			fund.GetComponent<FundsDialog>().fundsCallback += OnFundsDialogResult;
		}

		public void ChangeValue(int change)
		{
			value += change;
			// The stored level is clamped to 0..maxValue, but the shared upgrade level gets the
			// raw change.
			value = Mathf.Clamp(value, 0, maxValue);
			SecurePlayerPrefs.SetInt(upgrade.ToString(), value);
			PlayerPrefs.Save();
			Upgrades.instance.ModifyUpgradeLevel(upgrade, change);
			Upgrades.instance.ModifyCurrentUpgradeCost(upgrade, upgradeCosts[value]);
			UpdateGraphics();
			Upgrades.instance.SaveUpgrades();
		}

		public void OnClick ()
		{
			// No purchase is possible at the last cost index, so a fully upgraded row ignores
			// clicks.
			if (value < upgradeCosts.Length-1)
			{
				if (Upgrades.instance.coins >= upgradeCosts[value]) {
					audio.PlayOneShot(garageUpgradeSound, 0.7f);
					Upgrades.instance.coins -= upgradeCosts[value];
					ChangeValue(1);
				}else {
					ShowInsufficientFundsDialog();
				}
			}
		}

		private void OnFundsDialogResult()
		{
			transform.parent.parent.parent.GetComponent<ScrollRect>().enabled = true;
			fund.GetComponent<FundsDialog>().fundsCallback -= OnFundsDialogResult;
			Destroy(fund);
		}
	
		// update texts and size of bar according to current value
		private void UpdateGraphics()
		{
			// At the last index the coin icon is hidden and the label is moved left to make room
			// for the longer text.
			if (value == upgradeCosts.Length-1)
			{
				currSprite.gameObject.SetActive(false);
				costText.text = "Fully upgraded!";
				costText.transform.position -= new Vector3(53, 0, 0);
			}else
			{
				currSprite.gameObject.SetActive(true);
				costText.text = upgradeCosts[value].ToString();
			}
			progressBar.sizeDelta = new Vector2(minSize*value, progressBar.sizeDelta.y);	

			if(currencyUpdater != null) {
				currencyUpdater.UpdateTextFields();
			}

		}
	}
}
