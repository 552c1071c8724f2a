using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.UI;

public class BannerAd : MonoBehaviour {

    public static BannerAd instance;

    BannerView bannerView;


    // Use this for initialization
    void Start()
    {
        // The instance is set only in Start, so callers cannot use it before then.
        instance = this;
        Load();
    }

    public void Load()
    {
        // Each Load creates a new BannerView; the banner stays hidden until Show is called.
        bannerView = new BannerView("YOUR_AD_UNIT_ID", AdSize.Banner, AdPosition.Bottom);
        AdRequest request = new AdRequest.Builder().AddTestDevice("YOUR_TEST_DEVICE_ID")
        .Build();
        // Make the request.
        bannerView.LoadAd(request);
        bannerView.Hide(); // Hide immediately so it doesn't show up on first load
    }

    public void Show()
    {
        bannerView.Show();
    }

    public void Hide()
    {
        bannerView.Hide();
    }

}
