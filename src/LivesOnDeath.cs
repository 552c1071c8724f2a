using UnityEngine;

/// <summary>
/// The dialog after a crash. It answers liveCallback with true to continue, paid with gears or
/// with an ad (then commercial is set), or false when the player declines. Too few gears opens
/// the shop instead, which reports back through OnShopClose.
/// </summary>
public class LivesOnDeath : MonoBehaviour {

    public delegate void LiveCallback(bool result);
    public LiveCallback liveCallback;

    [HideInInspector]
    public bool commercial = false;

    [SerializeField]
    private GameObject shop;

    public void Continue()
    {
        if (Upgrades.instance.gears >= Character.baseContinueCost)
        {
            Upgrades.instance.gears -= Character.baseContinueCost;
            commercial = false;
            liveCallback(true);
        }
        else
        {
            Upgrades.instance.livesOnDeath = this;
            Instantiate(shop);
        }
    }

    public void ContinueWithAd()
    {
        // Players who bought remove-ads continue without one.
        if (!SecurePlayerPrefs.GetBool("removeads") && Interstitial.instance != null)
        {
            Interstitial.instance.Show();
        }
        commercial = true;
        liveCallback(true);
    }

    public void Decline()
    {
        liveCallback(false);
    }

    /// <summary>
    /// The dialog stays open, so the player can continue with the gears just bought.
    /// </summary>
    public void OnShopClose()
    {
        Upgrades.instance.livesOnDeath = null;
        if (CurrencyUpdater.instance != null)
        {
            CurrencyUpdater.instance.UpdateTextFields();
        }
    }
}
