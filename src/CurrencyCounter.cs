using UnityEngine;
using UnityEngine.UI;

public class CurrencyCounter : MonoBehaviour
{
    [SerializeField]
    Text textField;

    //amount of the currency owned
    [HideInInspector]
    public int amountToDisplay;
    [SerializeField]
    Currency type;

    //text to add after the currency amount ex: "+15 coins" or "10th place"
    [HideInInspector]
    public string textToAdd = string.Empty;

    void Start()
    {
        UpdateCurrency();
    }

    public void UpdateCurrency()
    {
        // Only gears have a source here. A coins counter keeps whatever amountToDisplay was set to
        // from outside.
        if (type == Currency.gears)
        {
            amountToDisplay = Upgrades.instance.gears;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // While Upgrades is animating, amountToDisplay is left alone so another script can count
        // it. Otherwise it snaps back to the real gear total every frame.
        if (!Upgrades.instance.animating)
        {
            UpdateCurrency();
        }

        if (type == Currency.gears)
        {
            textField.text = amountToDisplay + textToAdd;
        }
        else if (type == Currency.coins)
        {
            textField.text = amountToDisplay + textToAdd;
        }
    }
}
