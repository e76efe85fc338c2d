/*
 * Connects the WPresage interstitial API to BaseAdNetwork by acting as its ad handler. RequestAd
 * asks WPresage for an interstitial with this instance as handler. OnAdFound and OnAdNotFound
 * resolve the pending request once. ShowAd only stores the callback, which OnAdClosed invokes with
 * success. Rewarded video is not offered: both video calls report false at once.
 */
using UnityEngine;
using System;

public class OguryAdNetwork : BaseAdNetwork, WPresage.IADHandler
{
	public OguryAdNetwork() : base()
	{
	}
	
	void Reset()
	{
		id = "Ogury";
	}
	
	public override void Init()
	{
		WPresage.Initialize();
		active = true;
	}
	
	public override void Deinit()
	{
		active = false;
		this.OnAdRequestEnd = null;
		this.OnAdShowEnd = null;
	}
	
	public override void RequestAd(Action< bool, string > onRequestEnd)
	{
		Debug.Log( "ogury request ad" );
		// This instance is passed as the handler, so WPresage reports back through OnAdFound,
		// OnAdNotFound and OnAdClosed.
		WPresage.AdToServe("interstitial", this);
		this.OnAdRequestEnd = onRequestEnd;
	}
	
	public override void RequestRewardedVideo(Action< bool, string > onRequestEnd)
	{
		onRequestEnd.Invoke(false, id);
	}
	
	public override void ShowAd(Action<bool, string> onShowingEnd)
	{
		// Nothing here displays an ad. The callback waits until OnAdClosed fires.
		this.OnAdShowEnd = onShowingEnd;
	}
	
	public override void ShowRewardedVideo(Action< bool, string> onShowingEnd)
	{
		onShowingEnd.Invoke(false, id);
	}
	
	public void OnAdNotFound()
	{
		Debug.Log( "Ogury ad not available" );
		if (OnAdRequestEnd != null)
		{
			this.adStatus = AdRequestStatus.Nothing;
			OnAdRequestEnd.Invoke(false, id);
			OnAdRequestEnd = null;
		}
	}
	
	public void OnAdFound()
	{
		Debug.Log( "Ogury ad available" );
		if (OnAdRequestEnd != null)
		{
			this.adStatus = AdRequestStatus.Ready;
			OnAdRequestEnd.Invoke(true, id);
			OnAdRequestEnd = null;
		}
	}
	
	public void OnAdClosed()
	{
		this.adStatus = AdRequestStatus.Nothing;
		Debug.Log( "ogury ad closed" );
		// Unlike the request callbacks, the show callback is not cleared after it is invoked.
		if (OnAdShowEnd != null)
		{
			OnAdShowEnd.Invoke(true, id);
		}
	}
}
