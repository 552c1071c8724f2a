// Stand-in for the Google Mobile Ads Unity plugin (GoogleMobileAds.Api): ads that remember being loaded, shown and hidden.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight, Center }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);
        public static readonly AdSize SmartBanner = new AdSize(-1, -2);
        public AdSize(int width, int height) { Width = width; Height = height; }
        public int Width { get; private set; }
        public int Height { get; private set; }
    }

    public class AdRequest
    {
        public List<string> TestDevices { get; private set; }

        public class Builder
        {
            readonly List<string> testDevices = new List<string>();
            public Builder AddTestDevice(string deviceId) { testDevices.Add(deviceId); return this; }
            public AdRequest Build() { return new AdRequest { TestDevices = new List<string>(testDevices) }; }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class BannerView
    {
        public static readonly List<BannerView> Created = new List<BannerView>(); // stand-in only, in creation order

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Stand-in only: what the banner was asked.
        public string AdUnitId { get; private set; }
        public AdSize Size { get; private set; }
        public AdPosition Position { get; private set; }
        public AdRequest Request { get; private set; }
        public bool IsLoaded { get; private set; }
        public bool IsShown { get; private set; }
        public bool IsDestroyed { get; private set; }

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            AdUnitId = adUnitId;
            Size = adSize;
            Position = position;
            Created.Add(this);
        }

        public void LoadAd(AdRequest request)
        {
            if (IsDestroyed) return;
            Request = request;
            IsLoaded = true;
            IsShown = true; // a loaded banner appears until Hide is called
            if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
        }

        public void Show() { if (!IsDestroyed) IsShown = true; }
        public void Hide() { IsShown = false; }
        public void Destroy() { IsDestroyed = true; IsShown = false; }
    }

    // Loads at once; a shown ad is open until the next frame, when it closes as if the player dismissed it.
    public class InterstitialAd
    {
        public static readonly List<InterstitialAd> Created = new List<InterstitialAd>(); // stand-in only

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        // Stand-in only.
        public string AdUnitId { get; private set; }
        public AdRequest Request { get; private set; }
        public int ShowCount { get; private set; }
        public bool IsShowing { get; private set; }
        public bool IsDestroyed { get; private set; }
        bool loaded;

        public InterstitialAd(string adUnitId)
        {
            AdUnitId = adUnitId;
            Created.Add(this);
        }

        public void LoadAd(AdRequest request)
        {
            if (IsDestroyed) return;
            Request = request;
            loaded = true;
            if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
        }

        public bool IsLoaded() { return loaded && !IsDestroyed; }

        public void Show()
        {
            if (!IsLoaded() || IsShowing) return;
            loaded = false; // an interstitial is shown once
            IsShowing = true;
            ShowCount++;
            if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty);
            PlatformCallbacks.Later(() =>
            {
                IsShowing = false;
                if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
            });
        }

        public void Destroy() { IsDestroyed = true; loaded = false; }
    }
}
