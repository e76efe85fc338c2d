/*
 * Adapts the Chartboost SDK's interstitials to the BaseAdNetwork interface. Init subscribes to the
 * SDK's static interstitial events. RequestAd caches an ad at the default location. The event
 * handlers set adStatus and call the pending request or show callback once, then clear it.
 * Rewarded video is not offered: both video calls report false at once. Deinit removes the
 * handlers and drops any pending callbacks.
 */
using UnityEngine;
using ChartboostSDK;
using System;

public class CharboostAdNetwork : BaseAdNetwork
{
	const bool isExtendedLog = true;

	public CharboostAdNetwork() : base()
	{
	}

	public override void Init()
	{
		Debug.Log( "chartboost ad init" );
		// Callbacks are cleared before subscribing so that no callback left from an earlier
		// session fires on the next SDK event.
		this.OnAdRequestEnd = null;
		this.OnVideoRequestEnd = null;
		this.OnAdShowEnd = null;
		this.OnVideoShowEnd = null;
		// These events are static on Chartboost. Calling Init twice without Deinit would add each
		// handler twice, and callbacks would then be invoked twice per event.
		Chartboost.didCacheInterstitial += didCacheInterstitial;
		Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
		Chartboost.didDismissInterstitial += didDismissInterstitial;
		Chartboost.didCloseInterstitial += didCloseInterstitial;
		Chartboost.didClickInterstitial += didClickInterstitial;
		this.adStatus = AdRequestStatus.Nothing;
	}

	public override void Deinit()
	{
		Chartboost.didCacheInterstitial -= didCacheInterstitial;
		Chartboost.didFailToLoadInterstitial -= didFailToLoadInterstitial;
		Chartboost.didDismissInterstitial -= didDismissInterstitial;
		Chartboost.didCloseInterstitial -= didCloseInterstitial;
		Chartboost.didClickInterstitial -= didClickInterstitial;
		this.OnAdRequestEnd = null;
		this.OnVideoRequestEnd = null;
		this.OnAdShowEnd = null;
		this.OnVideoShowEnd = null;
	}

	void Reset()
	{
		// Unity calls Reset when the component is added or reset in the editor, which gives the
		// network its default id.
		id = "charboost";
	}
	
	void Update()
	{
	}

	public override void RequestAd(Action< bool, string > onRequestEnd)
	{
		// The callback is stored before caching starts, so didCacheInterstitial or
		// didFailToLoadInterstitial can find it even if the SDK answers right away.
		this.OnAdRequestEnd = onRequestEnd;
		DebugExtension.Log("CharboostAdNetwork -> RequestAd");
		this.adStatus = AdRequestStatus.Requested;
		Chartboost.cacheInterstitial(CBLocation.Default);
	}
	
	public override void RequestRewardedVideo(Action< bool, string > onRequestEnd)
	{
		onRequestEnd.Invoke(false, id);
	}
	
	public override void ShowAd(Action<bool, string> onShowingEnd)
	{
		DebugExtension.Log("CharboostAdNetwork -> ShowAd");
		// An ad is shown only when one is already cached. Otherwise the status goes back to
		// Nothing and the caller gets false immediately.
		if (Chartboost.hasInterstitial(CBLocation.Default)) 
		{
			DebugExtension.Log("CharboostAdNetwork -> hasInterstitial passed");
			this.OnAdShowEnd = onShowingEnd;
			Chartboost.showInterstitial(CBLocation.Default);
		}
		else
		{
			this.adStatus = AdRequestStatus.Nothing;
			onShowingEnd.Invoke(false, id);
		}
	}
	
	public override void ShowRewardedVideo(Action< bool, string > onShowingEnd)
	{
		onShowingEnd.Invoke(false, id);
	}
	
	public override void GetRewardedVideoResult()
	{
	}
	
	
	public override void BeginPrecaching()
	{
	}
	
	void didCacheInterstitial(CBLocation location)
	{
		DebugExtension.Log("CharboostAdNetwork -> didCacheInterstitial");
		this.adStatus = AdRequestStatus.Ready;
		// A cache event with no pending request only updates adStatus. A pending callback is
		// invoked once and then dropped.
		if ( this.OnAdRequestEnd!=null)
		{
			this.OnAdRequestEnd.Invoke(true, id);
			this.OnAdRequestEnd = null;
		}
	}
	
	void didFailToLoadInterstitial(CBLocation location, CBImpressionError error)
    {
		DebugExtension.Log("CharboostAdNetwork -> didFailToLoadInterstitial, error: " + error.ToString() );
		this.adStatus = AdRequestStatus.Error;
		if ( this.OnAdRequestEnd!=null)
		{
			this.OnAdRequestEnd.Invoke(false, id);
			this.OnAdRequestEnd = null;
		}
    }
	
	void didDismissInterstitial(CBLocation location)
	{
		DebugExtension.Log("CharboostAdNetwork -> didDismissInterstitial");
		// Dismissal, not close, is what reports a finished show, and it always reports success.
		this.adStatus = AdRequestStatus.Nothing;
		if (this.OnAdShowEnd != null)
		{
			this.OnAdShowEnd.Invoke(true, id);
			this.OnAdShowEnd = null;
		}
	}
	
	void didCloseInterstitial(CBLocation location)
	{
		DebugExtension.Log("CharboostAdNetwork -> didCloseInterstitial");
	}
	
	void didClickInterstitial(CBLocation location)
	{
		DebugExtension.Log("CharboostAdNetwork -> didClickInterstitial");
	}
}
