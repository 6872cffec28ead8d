// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api), an ad service that cannot be reached
// here. There is no network: an ad loads at once, or with Offline set fails a frame later, and a shown
// ad prints a line and raises its events.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        /// <summary>Set by a test: every load fails, as on a device with no network.</summary>
        public static bool Offline;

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
        public virtual void Destroy() => loaded = false;

        protected void Load()
        {
            loaded = !MobileAds.Offline;
            if (loaded)
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            else
                Engine.Later(() =>
                {
                    Console.WriteLine("ad: " + GetType().Name + " failed to load");
                    OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs());
                });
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
        /// <summary>The banners on screen: shown and not yet destroyed.</summary>
        public static readonly List<BannerView> Showing = new();
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }
        public void LoadAd(AdRequest request) => Load();
        public void Show() => Showing.Add(this);

        public override void Destroy()
        {
            base.Destroy();
            Showing.Remove(this);
        }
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
