using System;
using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Singleton that owns the banner, interstitial and rewarded-video ads. It survives scene loads, so
/// other scripts reach it through Am.
/// </summary>
public class AdMgmt : MonoBehaviour
{
    private string BannerAdUnitId;
    private string IntrestialAdUnitId;
    private string RewardedAdUnitId;
    private string AppId;
    //Ad type
    private BannerView bv;
    private InterstitialAd Ia;
    public RewardBasedVideoAd Rbv;
    //objects
    public static AdMgmt Am;

    void Awake()
    {
        // The first instance becomes the shared one and is kept across scene loads. Later copies
        // destroy only this component, not their GameObject.
        if (Am == null) {
            DontDestroyOnLoad (this);
            Am = this;
        } else if (Am != this)
            Destroy (this);

        // Rbv is taken in Awake so it is set before Start attaches the handlers and loads the
        // first video.
        this.Rbv = RewardBasedVideoAd.Instance;
    }

    // Use this for initialization
    void Start()
    {
        //Initialize the Mobile Ad
        InitializeAd();
        RequestBanner();
        RequestIntrestial();

        // Handlers are attached before the first request so that a fast load or failure event is
        // not missed.
        this.Rbv.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
        this.Rbv.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
        this.Rbv.OnAdOpening += this.HandleRewardBasedVideoOpened;
        this.Rbv.OnAdStarted += this.HandleRewardBasedVideoStarted;
        this.Rbv.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
        this.Rbv.OnAdClosed += this.HandleRewardBasedVideoClosed;
        this.Rbv.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;

        this.RequestRewardedAd();
    }

    public void InitializeAd()
    {
        AppId = "YOUR_ADMOB_APP_ID";
        //Initializa the values
        MobileAds.Initialize(AppId);
    }

    public void RequestBanner()
    {
        BannerAdUnitId = "YOUR_BANNER_AD_UNIT_ID";

        InitializeAd();

        //Request Banner, after the previous one is taken off the screen
        bv?.Destroy();
        bv = new BannerView(BannerAdUnitId, AdSize.SmartBanner, AdPosition.Bottom);

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();

        // Load the banner with the request.
        bv.LoadAd(request);
        bv.Show();

        // Called when an ad request has successfully loaded.
        this.bv.OnAdLoaded += HandleOnAdLoaded;
        // Called when an ad request failed to load.
        this.bv.OnAdFailedToLoad += HandleOnAdFailedToLoad;
        // Called when an ad is clicked.
        this.bv.OnAdOpening += HandleOnAdOpened;
        // Called when the user returned from the app after an ad click.
        this.bv.OnAdClosed += HandleOnAdClosed;
        // Called when the ad click caused the user to leave the application.
        this.bv.OnAdLeavingApplication += HandleOnAdLeavingApplication;
    }

    public void RequestIntrestial()
    {
        IntrestialAdUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";

        //Request Intrestial, after the previous one is released
        this.Ia?.Destroy();
        this.Ia = new InterstitialAd(IntrestialAdUnitId);

        // Called when an ad request has successfully loaded.
        this.Ia.OnAdLoaded += this.HandleOnAdLoaded;
        // Called when an ad request failed to load.
        this.Ia.OnAdFailedToLoad += this.HandleOnAdFailedToLoad;
        // Called when an ad is clicked.
        this.Ia.OnAdOpening += this.HandleOnAdOpened;
        // Called when the user returned from the app after an ad click.
        this.Ia.OnAdClosed += this.HandleOnAdClosed;
        // Called when the ad click caused the user to leave the application.
        this.Ia.OnAdLeavingApplication += this.HandleOnAdLeavingApplication;

        // Each call builds a new InterstitialAd, and ShowIntrestialAd shows only the most recent
        // one.
        AdRequest request = new AdRequest.Builder().Build();
        this.Ia.LoadAd(request);
    }

    public void RequestRewardedAd()
    {
        RewardedAdUnitId = "YOUR_REWARDED_AD_UNIT_ID";

        AdRequest request = new AdRequest.Builder().Build();
        this.Rbv.LoadAd(request, this.RewardedAdUnitId);
    }

    public void ShowIntrestialAd()
    {
        // Shows the ad only once loading has finished. Otherwise the call does nothing and the
        // caller carries on.
        if (Ia.IsLoaded())
        {
            this.Ia.Show();
        }
    }

    public void ShowRewardedAd()
    {
        if (Rbv.IsLoaded())
        {
            Rbv.Show();
        }
    }


    #region Intrestial Delegates
    public void HandleOnAdLoaded(object sender, EventArgs args)
    {
        //Ad loaded Fully
    }

    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        // Banner and interstitial share this handler; only the current interstitial's own failure
        // destroys it.
        if (sender == this.Ia)
            this.Ia.Destroy();
    }

    public void HandleOnAdOpened(object sender, EventArgs args)
    {
        //Ad is Opened
    }

    /// <summary>
    /// An interstitial plays only once, so closing either ad type requests a fresh banner and a
    /// fresh interstitial.
    /// </summary>
    public void HandleOnAdClosed(object sender, EventArgs args)
    {
        //Ad is Closed
        this.RequestBanner();
        this.RequestIntrestial();
    }

    public void HandleOnAdLeavingApplication(object sender, EventArgs args)
    {
        //Applicaition is Left Perminently
    }
    #endregion

    #region VideoPlayer 

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args) { }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        // Retries after 30 seconds, so that with no network or no fill the requests do not follow
        // one another without pause.
        this.Invoke("RequestRewardedAd", 30f);
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args) { }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args) { }

    /// <summary>
    /// A rewarded video plays only once, so a new one is loaded as soon as it closes.
    /// </summary>
    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        this.RequestRewardedAd();
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        // A fractional amount is truncated toward zero, so 2.9 becomes 2.
        int Amt = (int)args.Amount;
        int AvlD = 0;

        // Adds the reward to the stored gem count, and a missing key counts as 0. With 40 stored
        // and a reward of 10, the new count is 50, saved at once so it survives a quit.
        if (PlayerPrefs.HasKey("Dimond"))
        {
            AvlD = PlayerPrefs.GetInt("Dimond");
            AvlD = AvlD + Amt;
            PlayerPrefs.SetInt("Dimond", AvlD);
        }
        else
        {
            AvlD = AvlD + Amt;
            PlayerPrefs.SetInt("Dimond", AvlD);
        }

        PlayerPrefs.Save();
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        this.RequestRewardedAd();
    }

    #endregion
}
