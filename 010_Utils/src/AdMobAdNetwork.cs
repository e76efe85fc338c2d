/*
 * Shows one banner ad through the Google Mobile Ads BannerView, set up from serialized
 * per-platform data. Enabling the component builds the view and subscribes to its load events.
 * Disabling it unsubscribes and destroys the view, so Request, Show and Hide need the component to
 * be enabled. RequestBannerAd stores the caller's callback, and the load or failure handler calls
 * it once and then clears it. bannerAdStatus moves from Ready to Requested, then to Ready or
 * Error.
 */
using UnityEngine;
using System;

using GoogleMobileAds.Api;

public class AdMobAdNetwork : BaseAdNetwork
{
    [Serializable]
    private class PlatformData
    {
        public RuntimePlatform platform;
        public string adUnitId;
    }

    [Serializable]
    private class Data
    {
        [SerializeField]
        private PlatformData[] platformsData;

        public string fallbackAdUnitId;
        public string keyword;

        public AdPosition bannerPosition;
        public AdType adSize;

        public string AdUnitId
        {
            get
            {
                // If several entries match the running platform, FindLast picks the last one. For
                // example, Android "a" then Android "b" gives "b". If none match, fallbackAdUnitId
                // is used.
                PlatformData pd = Array.FindLast<PlatformData>(platformsData, p => p.platform == Application.platform);

                return pd != null ? pd.adUnitId : fallbackAdUnitId;
            }
        }
    }

    private enum AdType { Banner, MediumRectangle, IABBanner, Leaderboard, SmartBanner }

    [SerializeField]
    private Data data;

    private BannerView view;
    
    private Action<bool, string> onAdLoadedCallback;

    private void OnEnable() { Init(); }
    private void OnDisable() { Deinit(); }

    public override void Init()
    {
        gameObject.name = "Admob";

        view = new BannerView(data.AdUnitId, AdTypeToAdSize(data.adSize), data.bannerPosition);

        view.AdFailedToLoad += OnAdFailToRequest;
        view.AdLoaded += OnAdWasLoaded;

        // Ready here means the view exists, not that an ad has loaded.
        bannerAdStatus = AdRequestStatus.Ready;
    }

    public override void Deinit()
    {
        view.AdFailedToLoad -= OnAdFailToRequest;
        view.AdLoaded -= OnAdWasLoaded;
        view.Destroy();

        view = null;
    }

    public override void RequestBannerAd(Action<bool, string> onRequestEnd)
    {
        AdRequest request = new AdRequest.Builder()
            .AddTestDevice(AdRequest.TestDeviceSimulator)
            .AddTestDevice("0123456789ABCDEF0123456789ABCDEF")
            .AddKeyword(data.keyword)
            .TagForChildDirectedTreatment(false)
            .Build();

        // A second request made before the first ends replaces this callback, so only the latest
        // caller is notified.
        onAdLoadedCallback = onRequestEnd;

        view.LoadAd(request);

        bannerAdStatus = AdRequestStatus.Requested;
    }

    public override void ShowBannerAd(Action<bool, string> onShowingEnd)
    {
        // Success is reported at once with this network's id, without waiting for the view.
        view.Show();
        if (onShowingEnd != null)
            onShowingEnd(true, id);
    }

    public override void HideBannerAd(Action<bool, string> onHidingEnd)
    {
        view.Hide();
        if (onHidingEnd != null)
            onHidingEnd(true, id);
    }

    static AdSize AdTypeToAdSize(AdType type)
    {
        switch (type)
        {
        case AdType.Banner: return AdSize.Banner;
        case AdType.IABBanner: return AdSize.IABBanner;
        case AdType.Leaderboard: return AdSize.Leaderboard;
        case AdType.MediumRectangle: return AdSize.MediumRectangle;
        case AdType.SmartBanner: return AdSize.SmartBanner;
        }

        // This handles enum values outside the named cases, such as a cast integer.
        return AdSize.Banner;
    }

    /// <summary>
    /// The callback is cleared after its first call, so later load events do not call it again.
    /// </summary>
    private void OnAdWasLoaded()
    {
        if (onAdLoadedCallback != null)
        {
            onAdLoadedCallback(true, id);
            onAdLoadedCallback = null;
        }

        bannerAdStatus = AdRequestStatus.Ready;
    }

    /// <summary>
    /// The error text is dropped, and the caller only gets false plus the id.
    /// </summary>
    private void OnAdFailToRequest(string err)
    {
        if (onAdLoadedCallback != null)
        {
            onAdLoadedCallback(false, id);
            onAdLoadedCallback = null;
        }

        bannerAdStatus = AdRequestStatus.Error;
    }
}
