// Stand-in for the Google Mobile Ads Unity plugin (GoogleMobileAds.Api): ads that remember being loaded, shown and hidden.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Bottom }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public Builder AddTestDevice(string deviceId) { return this; }
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class BannerView
    {
        public static readonly List<BannerView> Created = new List<BannerView>(); // stand-in only, in creation order

        // Stand-in only.
        public bool IsLoaded { get; private set; }
        public bool IsShown { get; private set; }

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { Created.Add(this); }

        // A loaded banner appears until Hide is called.
        public void LoadAd(AdRequest request) { IsLoaded = IsShown = true; }
        public void Show() { IsShown = true; }
        public void Hide() { IsShown = false; }
    }

    // Loads at once; a shown ad is used up and closes on the next frame, as if the player dismissed it.
    public class InterstitialAd
    {
        public static readonly List<InterstitialAd> Created = new List<InterstitialAd>(); // stand-in only

        public event EventHandler<EventArgs> OnAdClosed;

        public int ShowCount { get; private set; } // stand-in only
        bool loaded;

        public InterstitialAd(string adUnitId) { Created.Add(this); }

        public void LoadAd(AdRequest request) { loaded = true; }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            ShowCount++;
            PlatformCallbacks.Later(() => OnAdClosed?.Invoke(this, EventArgs.Empty));
        }
    }
}
