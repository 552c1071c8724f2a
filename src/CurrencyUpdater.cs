using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the gears and coins from Upgrades in its text fields.
/// </summary>
public class CurrencyUpdater : MonoBehaviour {

    public static CurrencyUpdater instance;

    [SerializeField]
    private Text gearText;
    [SerializeField]
    private Text coinText;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        UpdateTextFields();
    }

    public void UpdateTextFields()
    {
        if (gearText != null)
            gearText.text = Upgrades.instance.gears.ToString();
        if (coinText != null)
            coinText.text = Upgrades.instance.coins.ToString();
    }
}
