/*
 * Runs a banner cycle on two player-profile timers, talking to the AdMob network directly. When
 * the hidden timer ticks and ads are allowed, it requests a banner; on success it shows it and
 * starts the showed timer, whose tick hides the banner and restarts the hidden timer, while a
 * failed request just restarts the hidden timer. isRequested blocks a second request while one
 * banner is pending or on screen, and OnDestroy unsubscribes both timers and hides a banner still
 * requested.
 */
using UnityEngine;

public class BannerAdShowController : AdsShowControllerBase {

    [SerializeField]
    private string timerHiddenId = "AdmobBannerHidden";
    [SerializeField]
    private string timerShowedId = "AdmobBannerShowed";

    HCPlayerProfileTimeEvents timersPP;
    AdMobAdNetwork adNetwork;

    bool isRequested = false;

    protected override void Awake()
    {
        base.Awake();
        timersPP = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileTimeEvents>();
        adNetwork = SingletonMonoBehaviour<AdsManager>.Instance.GetComponent<AdMobAdNetwork>();
        if (timersPP != null)
        {
            timersPP.SubscribeTimeEvent(timerHiddenId, OnShowTimerTick);
            timersPP.ResetTimer(timerHiddenId);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (timersPP != null)
        {
            timersPP.UnsubscribeTimeEvent(timerShowedId, OnHideTimerTick);
            timersPP.UnsubscribeTimeEvent(timerHiddenId, OnShowTimerTick);
        }
        if (isRequested)
        {
            adNetwork.HideBannerAd(OnHideCallback);
            isRequested = false;
        }
        timersPP = null;
        adNetwork = null;
    }

    void OnShowTimerTick(string timerId)
    {
        if (IsShowAds() && !isRequested)
        {
            isRequested = true;
            adNetwork.RequestBannerAd(OnRequestCallback);
        }
    }

    void OnHideTimerTick(string timerId)
    {
        // Unsubscribes at its first tick, so each show leads to one hide attempt; the subscription
        // is added again on the next successful request.
        timersPP.UnsubscribeTimeEvent(timerShowedId, OnHideTimerTick);
        if (IsShowAds())
        {
            adNetwork.HideBannerAd(OnHideCallback);
            isRequested = false;
            timersPP.ResetTimer(timerHiddenId);
        }
    }



    void OnRequestCallback(bool result, string network)
    {
        if (result)
        {
            UnityEngine.Debug.Log("Request Completed");
            adNetwork.ShowBannerAd(OnShowCallback);
            timersPP.ResetTimer(timerShowedId);
            timersPP.SubscribeTimeEvent(timerShowedId, OnHideTimerTick);

        }
        else
        {
            UnityEngine.Debug.Log("Request Failed");
            isRequested = false;
            timersPP.ResetTimer(timerHiddenId);
        }
    }


    void OnShowCallback(bool result, string network)
    {
    }

    void OnHideCallback(bool result, string network)
    {
    }
}
