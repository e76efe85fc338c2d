/*
 * Defines the shared surface of an ad network component: lifecycle hooks, plus request and show
 * calls for banners, other ads and rewarded video. Each call reports back through a callback with
 * a success flag and an id. Every method is an empty virtual, so a subclass overrides only the
 * formats it handles, and the rest do nothing.
 */
using UnityEngine;
using System;

public class BaseAdNetwork : MonoBehaviour
{
    [HideInInspector]
    public string id;

    public int bannerAdPriority, adPriotiry, videoPriority;

    [HideInInspector]
    public AdRequestStatus bannerAdStatus, adStatus, videoStatus;

    [HideInInspector]
    public bool active;

    protected Action<bool, string> OnBannerAdRequestEnd;
    protected Action<bool, string> OnAdRequestEnd, OnVideoRequestEnd;
    protected Action<bool, string> OnBannerAdShowEnd, OnAdShowEnd, OnVideoShowEnd;

    public virtual void Init() { }
    public virtual void Deinit() { }

    public virtual void RequestBannerAd(System.Action<bool, string> onRequestEnd) { }
    public virtual void ShowBannerAd(System.Action<bool, string> onShowingEnd) { }
    public virtual void HideBannerAd(System.Action<bool, string> onHidingEnd) { }

    public virtual void RequestAd(Action<bool, string> onRequestEnd) { }
    public virtual void RequestRewardedVideo(Action<bool, string> onRequestEnd) { }
    public virtual void ShowAd(Action<bool, string> onShowingEnd) { }
    public virtual void ShowRewardedVideo(Action<bool, string> onShowingEnd) { }

    public virtual void GetRewardedVideoResult() { }
    public virtual void GetAdResult() { }

    public virtual void BeginPrecaching() { }
}
