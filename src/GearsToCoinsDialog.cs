/*
 * Lets the player turn gears into coins in steps of a fixed size. The plus and minus buttons
 * change a step multiplier, and the gear and coin amounts shown are recalculated after every
 * change. Confirming moves the currencies, saves, and refreshes both the currency text and the
 * opening button.
 */
using UnityEngine;
using UnityEngine.UI;

public class GearsToCoinsDialog : MonoBehaviour
{

	[Header("Conversion")]
	[SerializeField]
	public int amountPerStep;
	[SerializeField]
	private float rate;
	[SerializeField] private Text gearTextField;
	[SerializeField] private Text coinTextField;
	[SerializeField] private CurrencyUpdater currencyUpdater;
	[SerializeField] private CreateDialog dialog;

	private int newCoins;
	private int amountToConvert;
	private int multiplier;


	void Start()
	{
		multiplier = 1;
		amountToConvert = 0;
		CalculateGears();
	}

	public void OnClickModifyButton(bool positive)
	{
		// Raising needs the balance to be strictly above the next amount. With 100 per step and
		// 250 gears, the multiplier can go from 1 to 2 (250 > 200) but not to 3. Lowering stops at
		// 1.
		if(positive && Upgrades.instance.gears > (amountPerStep * (multiplier + 1)))
		{
			multiplier ++;
		}else if( !positive && (multiplier > 1))
		{
			multiplier --;
		}
		CalculateGears();
	}

	private void CalculateGears()
	{
		amountToConvert = amountPerStep * multiplier;
		gearTextField.text = amountToConvert.ToString();
		CalculateCoins();
	}

	private void CalculateCoins()
	{
		// The result is truncated: 150 gears at a rate of 0.33 gives 49 coins.
		newCoins = (int)(amountToConvert * rate);
		coinTextField.text = newCoins.ToString();
	}
	public void OnClickResultButton(bool confirm)
	{
		if (confirm)
		{
			// The balance is checked again at confirm time; if it falls short, the dialog still
			// closes without converting anything.
			if(Upgrades.instance.gears >= amountToConvert)
			{
				Upgrades.instance.gears -= amountToConvert;
				Upgrades.instance.coins += newCoins;
			}
			currencyUpdater.UpdateTextFields();
			gameObject.SetActive(false);
			dialog.updateButtonStatus();
			Upgrades.instance.SaveUpgrades();
		}else
		{
			gameObject.SetActive(false);
		}
	}
}
