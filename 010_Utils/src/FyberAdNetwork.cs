/*
 * Wraps the Fyber SDK for interstitials and rewarded videos behind BaseAdNetwork. Init subscribes
 * to the static FyberCallback events and starts the SDK. When the social and SDK wrappers are
 * available, starting waits for user info so the first user id can be passed along. Requests store
 * a one-shot callback that the availability or failure events resolve. Availability keeps the Ad
 * object per format, Show starts and releases it, and OnAdFinished reports the outcome. App pause
 * and resume are passed to the AdColony helper through the was_paused flag, which Update polls.
 */
using FyberPlugin;
using System;
using UnityEngine;
using System.Collections.Generic;

public class FyberAdNetwork : BaseAdNetwork
{
	Ad interstitialAd;
	Ad rewardedVideoAd;
	
	public string appId = "YOUR_FYBER_APP_ID";
	public string securityToken = "YOUR_FYBER_SECURITY_TOKEN";

	/// <summary>
	/// Starts true so the first Update calls AndroidResume once. After that it is set again by
	/// every pause event.
	/// </summary>
	bool was_paused = true;

	public FyberAdNetwork():base()
	{
	}

	void Reset()
	{
		id = "fyber";
	}
	
	public override void Init()
	{
		Debug.Log( "Fyber init" );
		FyberCallback.NativeError += this.OnNativeExceptionReceivedFromSDK;
		FyberCallback.AdAvailable += OnAdAvailable;
		FyberCallback.AdNotAvailable += OnAdNotAvailable;
		FyberCallback.RequestFail += OnRequestFail;
		FyberCallback.AdStarted += OnAdStarted;
		FyberCallback.AdFinished += OnAdFinished;
		Debug.Log( "Fyber Try start" );
		// With the wrappers present, starting the SDK is left to ReceiveUserData. Otherwise the
		// SDK starts here with the app id and token only.
		if ( SocialNetworksManager.Instance!=null && HCSDKWrapper.Instance!=null && HCSDKWrapper.SDKEnabled )
		{
			SocialNetworksManager.Instance.UserInfoObserver.Subscribe(ReceiveUserData);
			SocialNetworksManager.Instance.GetUserInfo(SocialNetworksManager.GetMainNetwork());
		}
		else
		{
			FyberPlugin.Settings set = Fyber.With(appId).WithSecurityToken(securityToken).Start();
			FyberAdColonyFix.AndroidInitializePlugin();
		}
		active = true;
	}

	void ReceiveUserData(SocialNetwork.Type networkType, List<SocialNetwork.SocialNetworkUserInfo> info)
	{
		Debug.Log( "Fyber user callback" );
		// Only the first entry's id is used. An empty list starts the SDK without a user id.
		if (info.Count > 0)
		{
			Debug.Log( "fyber userid "+info[0].id );
			FyberPlugin.Settings set = Fyber.With(appId).WithUserId(info[0].id).WithSecurityToken(securityToken).Start();
		}
		else
		{
			FyberPlugin.Settings set = Fyber.With(appId).WithSecurityToken(securityToken).Start();
		}
		// The AdColony helper is initialized after the SDK starts on both paths.
		FyberAdColonyFix.AndroidInitializePlugin();
	}

	public override void Deinit()
	{
		FyberCallback.NativeError -= this.OnNativeExceptionReceivedFromSDK;
		FyberCallback.AdAvailable -= OnAdAvailable;
		FyberCallback.AdNotAvailable -= OnAdNotAvailable;
		FyberCallback.RequestFail -= OnRequestFail;
		FyberCallback.AdStarted -= OnAdStarted;
		FyberCallback.AdFinished -= OnAdFinished;
		active = false;
		this.OnAdRequestEnd = null;
		this.OnVideoRequestEnd = null;
		this.OnAdShowEnd = null;
		this.OnVideoShowEnd = null;
		if (SocialNetworksManager.Instance)
		{
			SocialNetworksManager.Instance.UserInfoObserver.UnSubscribe(ReceiveUserData);
		}
	}
	
	public override void RequestAd(Action< bool, string > onRequestEnd)
	{
		Debug.Log( "Fyber request ad" );
		InterstitialRequester.Create().Request();
		// The stored callback is resolved once by OnAdAvailable, OnAdNotAvailable or OnRequestFail
		// and then cleared.
		this.OnAdRequestEnd = onRequestEnd;
	}
	
	public override void RequestRewardedVideo(Action< bool, string > onRequestEnd)
	{
		Debug.Log( "Fyber request video" );
		RewardedVideoRequester.Create().NotifyUserOnCompletion(false).Request();
		this.OnVideoRequestEnd = onRequestEnd;
	}
	
	public void OnNativeExceptionReceivedFromSDK(string message)
	{
		Debug.Log( "Fyber "+ message );
		// A native SDK error marks the network inactive until Init runs again.
		active = false;
	}
	
	void OnAdAvailable(Ad ad)
	{
		Debug.Log( "Fyber ad available" );
		// The Ad object is kept whether or not a request is pending. The status turns Ready and
		// the callback fires only when a request is waiting.
		switch (ad.AdFormat)
		{
		case AdFormat.REWARDED_VIDEO:
			this.rewardedVideoAd = ad;
			if (this.OnVideoRequestEnd != null)
			{
				this.videoStatus = AdRequestStatus.Ready;
				this.OnVideoRequestEnd.Invoke(true, id);
				this.OnVideoRequestEnd = null;
			}
			break;
		// Static ad callback
		case AdFormat.INTERSTITIAL:
			this.interstitialAd = ad;
			if (this.OnAdRequestEnd != null)
			{
				this.adStatus = AdRequestStatus.Ready;
				OnAdRequestEnd.Invoke(true, id);
				OnAdRequestEnd = null;
			}
			break;
		}
	}
	
	public override void ShowAd(Action<bool, string> onShowingEnd)
	{
		// The held ad is started at most once, then dropped. With none held, only the show
		// callback is stored.
		if (interstitialAd!=null)
		{
			interstitialAd.Start();
			interstitialAd = null;
		}
		this.OnAdShowEnd = onShowingEnd;
		
	}
	
	public override void ShowRewardedVideo(Action< bool, string> onShowingEnd)
	{
		if (rewardedVideoAd!=null)
		{
			rewardedVideoAd.Start();
			rewardedVideoAd = null;
		}
		this.OnVideoShowEnd = onShowingEnd;
	}
	
	void OnAdNotAvailable(AdFormat adFormat)
	{
		Debug.Log( "Fyber ad not available" );
		// The held ad of that format is cleared whether or not a request was pending.
		switch (adFormat)
		{
		case AdFormat.REWARDED_VIDEO: 
			if (this.OnVideoRequestEnd != null)
			{
				this.videoStatus = AdRequestStatus.Nothing;
				this.OnVideoRequestEnd.Invoke(false, id);
				this.OnVideoRequestEnd = null;
			}
			this.rewardedVideoAd = null;
			break;
		case AdFormat.INTERSTITIAL:
			if (this.OnAdRequestEnd != null)
			{
				this.adStatus = AdRequestStatus.Nothing;
				this.OnAdRequestEnd.Invoke(false, id);
				this.OnAdRequestEnd = null;
			}
			this.interstitialAd = null;
			break;
		}
	}
	
	/// <summary>
	/// The failure carries no format, so any pending interstitial and video requests both fail with
	/// status Error.
	/// </summary>
	void OnRequestFail(RequestError error)
	{
		Debug.Log( "Fyber error: "+error.Description );
		if (this.OnAdRequestEnd != null)
		{
			this.adStatus = AdRequestStatus.Error;
			this.OnAdRequestEnd.Invoke(false, id);
			this.OnAdRequestEnd = null;
		}
		if (this.OnVideoRequestEnd != null)
		{
			this.videoStatus = AdRequestStatus.Error;
			this.OnVideoRequestEnd.Invoke(false, id);
			this.OnVideoRequestEnd = null;
		}
	}
	
	void OnAdStarted(Ad ad)
	{
		// Once an ad has started, its held reference is released so it cannot be started again.
		switch (ad.AdFormat)
		{
		case AdFormat.REWARDED_VIDEO:
			this.rewardedVideoAd = null;
			break;
		case AdFormat.INTERSTITIAL:
			this.interstitialAd = null;
			break;
		}
	}
	
	/// <summary>
	/// For rewarded video, an Error status or the message "CLOSE_ABORTED" reports false; any other
	/// result reports true. For interstitials, only an Error status reports false. In both cases
	/// the format's status returns to Nothing first.
	/// </summary>
	void OnAdFinished(AdResult result)
	{
		switch (result.AdFormat)
		{
		case AdFormat.REWARDED_VIDEO:
			this.videoStatus = AdRequestStatus.Nothing;
			Debug.Log("rewarded video closed with result: " + result.Status + "and message: " + result.Message);
			if (result.Status == FyberPlugin.AdStatus.Error || result.Message == "CLOSE_ABORTED")
			{
				this.OnVideoShowEnd(false, id);
			}
			else
			{
				this.OnVideoShowEnd(true, id);
			}
			break;
		case AdFormat.INTERSTITIAL:
			this.adStatus = AdRequestStatus.Nothing;
			Debug.Log("ad closed with result: " + result.Status + "and message: " + result.Message);
			if( result.Status == FyberPlugin.AdStatus.Error )
			{
				this.OnAdShowEnd(false, id);
			}
			else
			{
				this.OnAdShowEnd(true, id);
			}
			break;
		}
	}
	
	/// <summary>
	/// pauseStatus is ignored, so both pausing and resuming call AndroidPause and set the flag. The
	/// next Update then calls AndroidResume.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{     
		was_paused = true;
		FyberAdColonyFix.AndroidPause();
	}

	void Update () 
	{
		if (was_paused)
		{
			was_paused = false;
			FyberAdColonyFix.AndroidResume();
		}
	}
}
