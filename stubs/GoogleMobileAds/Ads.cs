// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api), an ad service that cannot be reached
// here. There is no network: an ad loads at once, and a shown ad prints a line and raises its events.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) { }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public enum AdSize { SmartBanner }
    public enum AdPosition { Bottom }

    public class AdFailedToLoadEventArgs : EventArgs { }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    /// <summary>What every ad type shares: its events and whether it is loaded.</summary>
    public abstract class Ad
    {
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        bool loaded;

        public bool IsLoaded() => loaded;
        public void Destroy() => loaded = false;

        protected void Load()
        {
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        // A loaded ad plays once: it opens, does what its type does, and closes unloaded.
        protected void Show(string what, Action playing)
        {
            if (!loaded)
                return;
            loaded = false;
            Console.WriteLine("ad: " + what + " shown");
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            playing?.Invoke();
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class BannerView : Ad
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }
        public void LoadAd(AdRequest request) => Load();
        public void Show() { }
    }

    public class InterstitialAd : Ad
    {
        readonly string adUnitId;
        public InterstitialAd(string adUnitId) => this.adUnitId = adUnitId;
        public void LoadAd(AdRequest request) => Load();
        public void Show() => Show("interstitial " + adUnitId, null);
    }

    public class RewardBasedVideoAd : Ad
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
        /// <summary>What each ad unit pays; 10 unless the host sets another.</summary>
        public static readonly Dictionary<string, double> Pays = new();
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        string adUnitId;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            this.adUnitId = adUnitId;
            Load();
        }

        public void Show() => Show("rewarded video " + adUnitId, () =>
        {
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            OnAdRewarded?.Invoke(this, new Reward { Type = "Gems", Amount = Pays.GetValueOrDefault(adUnitId, 10) });
        });
    }
}
