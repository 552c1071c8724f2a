using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// A full-screen ad, loaded as soon as the object wakes and shown on request.
/// </summary>
public class Interstitial : MonoBehaviour {

    public static Interstitial instance;

    InterstitialAd interstitial;

    void Awake()
    {
        // Set in Awake so ShowInterstitial can use it from its Start.
        instance = this;
        Load();
    }

    public void Load()
    {
        interstitial = new InterstitialAd("YOUR_INTERSTITIAL_AD_UNIT_ID");
        // An interstitial shows once, so the next one loads when it closes.
        interstitial.OnAdClosed += (sender, args) => { if (this) Load(); };
        AdRequest request = new AdRequest.Builder().AddTestDevice("YOUR_TEST_DEVICE_ID")
        .Build();
        interstitial.LoadAd(request);
    }

    public void Show()
    {
        interstitial.Show();
    }
}
