/*
 * Picks among the BaseAdNetwork components on the same GameObject to request and show banner ads,
 * plain ads and rewarded videos. Start sorts the networks into three lists by ascending priority,
 * leaving out any with -1 for that kind. Ad and video requests walk their list in order, moving to
 * the next network when one reports failure, and end with a single call to the caller's callback.
 * Update enforces requestTimeout on pending requests by reporting false and dropping the callback,
 * and each callback field holds one caller at a time.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class AdsManager : SingletonMonoBehaviour<AdsManager>
{
    /// <summary>
    /// Seconds a request may stay unanswered before Update reports it as failed.
    /// </summary>
    [SerializeField]
    private float requestTimeout = 3f;

    private List<BaseAdNetwork> networksByBannerAd;
    private List<BaseAdNetwork> networksByAd;
    private List<BaseAdNetwork> networksByVideo;

    private Action<bool> OnAdRequestEnd;
    private Action<bool> OnVideoRequestEnd;
    private Action<bool> OnAdShowEnd;
    private Action<bool> OnVideoShowEnd;

    private Action<bool> onBannerAdRequestCallback;
    private Action<bool> onBannerAdShowCallback;
    private Action<bool> onBannerAdHideCallback;


    /// <summary>
    /// Indices into the sorted lists; the ad and video ones track the fallback position during a
    /// request and are reset to 0 when a request starts or a show ends.
    /// </summary>
    private int currentBannerAdNetwork = 0;
    private int currentVideoNetwork = 0;
    private int currentAdNetwork = 0;

    /// <summary>
    /// Absolute Time.time deadlines, set when a request starts.
    /// </summary>
    private float adRequestTimer;
    private float videoAdRequestTimer;
    private float bannerAdRequestTimer;

    protected override void Awake()
    {
        DontDestroyOnLoad(gameObject);
        base.Awake();
    }

    // Use this for initialization
    void Start()
    {
        Debug.Log("adsManager init");
        networksByBannerAd = new List<BaseAdNetwork>();
        networksByAd = new List<BaseAdNetwork>();
        networksByVideo = new List<BaseAdNetwork>();


        // Init runs for every network, even one with -1 in all three priorities.
        var networks = GetComponents<BaseAdNetwork>();
        foreach (var network in networks)
        {
            network.Init();
            if (network.adPriotiry != -1)
                networksByAd.Add(network);
            if (network.videoPriority != -1)
                networksByVideo.Add(network);
            if (network.bannerAdPriority != -1)
                networksByBannerAd.Add(network);
        }

        // Ascending sort puts the smallest priority number first, e.g. priorities 2, 0, 1 give the
        // order 0, 1, 2.
        networksByBannerAd.Sort(delegate(BaseAdNetwork x, BaseAdNetwork y) { return x.bannerAdPriority.CompareTo(y.bannerAdPriority); });
        networksByAd.Sort(delegate(BaseAdNetwork x, BaseAdNetwork y) { return (x.adPriotiry.CompareTo(y.adPriotiry)); });
        networksByVideo.Sort(delegate(BaseAdNetwork x, BaseAdNetwork y) { return (x.videoPriority.CompareTo(y.videoPriority)); });

        OnAdRequestEnd = null;
        OnVideoRequestEnd = null;
        OnAdShowEnd = null;
        OnVideoShowEnd = null;
    }

    void Update()
    {
        // A request started at Time.time 10 with requestTimeout 3 fails here after time 13 if
        // still pending; with the callback cleared, a late banner reply finds no callback to call.
        if (Time.time > bannerAdRequestTimer && this.onBannerAdRequestCallback != null)
        {
            this.onBannerAdRequestCallback(false);
            this.onBannerAdRequestCallback = null;
        }

        if (Time.time > adRequestTimer && this.OnAdRequestEnd != null)
        {
            this.OnAdRequestEnd(false);
            this.OnAdRequestEnd = null;
        }

        if (Time.time > videoAdRequestTimer && this.OnVideoRequestEnd != null)
        {
            this.OnVideoRequestEnd(false);
            this.OnVideoRequestEnd = null;
        }
    }

    void OnDestroy()
    {
        Debug.Log("adsManager deinit");
        // DO DEINIT OF PLUGINS
        foreach (var network in networksByAd)
        {
            network.Deinit();
        }

        OnAdRequestEnd = null;
        OnVideoRequestEnd = null;
        OnAdShowEnd = null;
        OnVideoShowEnd = null;
    }

    public bool RequestBannerAd(Action<bool> onRequestedCallback)
    {
        // After the first purchase, or while the timers controller disables ads, the caller hears
        // false at once and no network is asked.
        if (TransactionManager.IsFirstPurchase)
        {
            onRequestedCallback(false);
            return false;
        }
        if (SingletonMonoBehaviour<AdShowingTimersController>.Instance != null && !SingletonMonoBehaviour<AdShowingTimersController>.Instance.adsEnabled)
        {
            onRequestedCallback(false);
            return false;
        }
        // A new request replaces any earlier pending banner callback, and only the current banner
        // network is asked, with no fallback.
        this.onBannerAdRequestCallback = onRequestedCallback;
        this.bannerAdRequestTimer = Time.time + requestTimeout;
        networksByBannerAd[currentBannerAdNetwork].RequestBannerAd(OnRequestBannerADCallback);
        return true;
    }

    public void ShowBannerAd(Action<bool> onShowCallback)
    {
        this.onBannerAdShowCallback = onShowCallback;
        networksByBannerAd[currentBannerAdNetwork].ShowBannerAd(OnShowBannerAdCallback);
    }

    public void HideBannerAd(Action<bool> onHideCallback)
    {
        this.onBannerAdHideCallback = onHideCallback;
        networksByBannerAd[currentBannerAdNetwork].HideBannerAd(OnHideBannerAdCallback);
    }

    private void OnRequestBannerADCallback(bool result, string network)
    {

        if (this.onBannerAdRequestCallback != null)
            this.onBannerAdRequestCallback(result);
        this.onBannerAdRequestCallback = null;
    }
    private void OnShowBannerAdCallback(bool result, string network)
    {
        DebugExtension.Log(string.Format("Ads Manager : Show Banner Ad : AdNetwork : {0} / result {1}", network, result));
        this.onBannerAdShowCallback(result);
        onBannerAdShowCallback = null;
    }
    private void OnHideBannerAdCallback(bool result, string network)
    {
        this.onBannerAdHideCallback(result);
        this.onBannerAdHideCallback = null;

        if (networksByBannerAd.Count - 1 > currentBannerAdNetwork + 1)
        {
            currentBannerAdNetwork++;
        }
        else
        {
            currentBannerAdNetwork = 0;
        }
    }



    public bool RequestAd(Action<bool> onRequestEnd)
    {
        Debug.Log("request ad");
        if (TransactionManager.IsFirstPurchase)
        {
            onRequestEnd(false);
            return false;
        }
        if (SingletonMonoBehaviour<AdShowingTimersController>.Instance != null && !SingletonMonoBehaviour<AdShowingTimersController>.Instance.adsEnabled)
        {
            onRequestEnd(false);
            return false;
        }

        // A second call while a request is pending, or with no networks, returns false without
        // calling onRequestEnd.
        if (OnAdRequestEnd == null && networksByAd.Count > 0)
        {
            OnAdRequestEnd = onRequestEnd;
            this.adRequestTimer = Time.time + requestTimeout;
            // Each request starts again from the highest-priority network.
            currentAdNetwork = 0;
            networksByAd[currentAdNetwork].RequestAd(RequestAdEnd);
            return true;
        }
        return false;
    }

    void RequestAdEnd(bool result, string network)
    {
        Debug.Log("ad networks count " + networksByAd.Count.ToString());
        // With three networks, failures at 0 and 1 move on to 1 and 2, and a failure at 2 reaches
        // the caller as false; the first success stops the walk.
        if (result == false && currentAdNetwork < networksByAd.Count - 1)
        {
            Debug.Log("Request ad fail in network " + network + " trying next network");
            currentAdNetwork++;
            networksByAd[currentAdNetwork].RequestAd(RequestAdEnd);
        }
        else
        {
            Debug.Log("Request ad " + result + " in network " + network + " calling callback");
            if (OnAdRequestEnd != null)
                OnAdRequestEnd(result);
            OnAdRequestEnd = null;
        }
    }

    public bool ShowAd(Action<bool> onShowingEnd)
    {
        // Uses the first network in priority order whose ad is Ready, and only if no earlier show
        // is still waiting for AdShowEnded.
        foreach (var network in networksByAd)
        {
            if (network.adStatus == AdRequestStatus.Ready && OnAdShowEnd == null)
            {
                OnAdShowEnd = onShowingEnd;
                network.ShowAd(AdShowEnded);
                break;
            }
        }

        return false;
    }

    public void AdShowEnded(bool result, string network)
    {
        currentAdNetwork = 0;
        OnAdShowEnd(result);
        // Clearing the callback after the call lets ShowAd start the next show.
        OnAdShowEnd = null;
    }

    public bool RequestRewardedVideo(Action<bool> onRequestEnd)
    {
        // Same single-request rule and priority fallback as RequestAd, carried on by
        // RequestVideoEnd.
        if (OnVideoRequestEnd == null && networksByVideo.Count > 0)
        {
            OnVideoRequestEnd = onRequestEnd;
            this.videoAdRequestTimer = Time.time + requestTimeout;
            currentVideoNetwork = 0;
            networksByVideo[currentVideoNetwork].RequestRewardedVideo(RequestVideoEnd);
            return true;
        }
        return false;
    }

    void RequestVideoEnd(bool result, string network)
    {
        if (result == false && currentVideoNetwork < networksByVideo.Count - 1)
        {
            currentVideoNetwork++;
            networksByVideo[currentVideoNetwork].RequestRewardedVideo(RequestVideoEnd);
        }
        else
        {
            if (OnVideoRequestEnd != null)
                OnVideoRequestEnd(result);
            OnVideoRequestEnd = null;
        }
    }

    public bool ShowRewardedVideo(Action<bool> onShowingEnd)
    {
        // Uses the first Ready video network in priority order; the callback is held until
        // RewardedVideoShowEnded.
        foreach (var network in networksByVideo)
        {
            if (network.videoStatus == AdRequestStatus.Ready && OnVideoShowEnd == null)
            {
                OnVideoShowEnd = onShowingEnd;
                network.ShowRewardedVideo(RewardedVideoShowEnded);
                break;
            }
        }

        return false;
    }

    public void RewardedVideoShowEnded(bool result, string network)
    {
        currentVideoNetwork = 0;
        OnVideoShowEnd(result);
        OnVideoShowEnd = null;
    }

}
