/*
 * Shows a countdown for a configurable timer and, once it expires, a rewarded-video offer. The
 * display and enabling logic match the daily booster panel. TakeScullsPress shows a loading screen
 * and requests a video from AdsManager. If a video is available, it is shown and its outcome
 * decides between rewards and an error message. If no video is available, the rewards are granted
 * anyway with a different message. The timer is reset on both paths, and the rewards for timerId
 * come from AdShowingTimersController.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class UIFreeSculls : MonoBehaviour
{
	[SerializeField] GameObject TimeSeparator;

	[SerializeField] Text TimeFirstDigits;
	[SerializeField] Text TimeSecondDigits;
	[SerializeField] Text TimeReadyText;

	[SerializeField] string timerId;
	[SerializeField] GameObject LoadingScreen;

	[SerializeField]
	GameObject[] ManagedObjects;
	
	[SerializeField]
	Animation[] ManagedAnimations;
	
	HCPlayerProfileTimeEvents timeEvents;
	
	DateTime startTime;

	void Start()
	{
		startTime = DateTime.Now;
		LoadingScreen.SetActive (false);
		SetMode(false);
		// The timer component is fetched once here, and Update does nothing while it is null.
		// HCPlayerProfile.Instance is used without a check.
		timeEvents = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileTimeEvents>();
	}

	/// <summary>
	/// This uses the same format as the booster panel: hours:minutes from one hour up,
	/// minutes:seconds below, and a separator blinking in the upper half of each second.
	/// </summary>
	void SetTimeFormattedString(TimeSpan ts)
	{
		if (ts.TotalMilliseconds > 0)
		{
			TimeReadyText.gameObject.SetActive(false);
			
			if (ts.Hours > 0 || ts.Days > 0)
			{
				TimeFirstDigits.text = ts.Hours.ToString("00");
				TimeSecondDigits.text = ts.Minutes.ToString("00");
			}
			else
			{
				TimeFirstDigits.text = ts.Minutes.ToString("00");
				TimeSecondDigits.text = ts.Seconds.ToString("00");
			}
			
			if (ts.Milliseconds > 500)
			{
				TimeSeparator.SetActive (true);
			}
			else
			{
				TimeSeparator.SetActive (false);
			}
		}
		else	
		if (ts.Milliseconds < -500)
		{
			TimeSeparator.SetActive (false);
			TimeFirstDigits.text = string.Empty;
			TimeSecondDigits.text = string.Empty;
			TimeReadyText.gameObject.SetActive(true);
		}
		else
		{
			TimeSeparator.SetActive (false);
			TimeFirstDigits.text = string.Empty;
			TimeSecondDigits.text = string.Empty;
		}
	}
	
	void ActializeBoosterEnabler(TimeSpan ts)
	{
		if (ts.TotalMilliseconds > 0)
		{
			SetMode(false);
		}
		else
		{
			SetMode(true);
		}
	}
	
	void Update()
	{
		if (timeEvents != null)
		{
			TimeSpan ts = timeEvents.GetTimeLeft(timerId);
			SetTimeFormattedString(ts);
			ActializeBoosterEnabler(ts);
		}
	}

	public void TakeScullsPress ()
	{
		// A press while the timer is still running, or before timeEvents is set, is ignored.
		if (timeEvents != null && timeEvents.IsOver(timerId))
		{
			LoadingScreen.SetActive (true);
			SingletonMonoBehaviour<AdsManager>.Instance.RequestRewardedVideo (onVideoRequestEnd);
		}
	}
	
	/// <summary>
	/// The loading screen is hidden whatever the outcome of the request.
	/// </summary>
	void onVideoRequestEnd (bool result)
	{
		LoadingScreen.SetActive (false);

		if (result) {
			SingletonMonoBehaviour<AdsManager>.Instance.ShowRewardedVideo (onVideoShown);
		} else {
			// When no video can be loaded, the player is still rewarded, and the timer restarts.
			ApplyRewards ("ID_NO_REWARDED_VIDEO");
			timeEvents.ResetTimer (timerId);
		}
	}

	void onVideoShown (bool result)
	{
		if (result) {
			ApplyRewards ("ID_REWARDED_VIDEO_OK_SCULLS");
		} else {
			GlobalControllers.Instance.PersistentGUIController.ShowMessageBox ("ID_REWARDED_VIDEO_ERROR_SCULLS", 1);
		}

		// Reset after every shown video, successful or not; a failed request path resets
		// the timer in onVideoRequestEnd.
		timeEvents.ResetTimer (timerId);
	}

	/// <summary>
	/// The rewards are applied inside the message box callback, so they are granted when that
	/// callback runs, not when the box opens.
	/// </summary>
	private void ApplyRewards (string message)
	{
		GlobalControllers.Instance.PersistentGUIController.ShowMessageBox (message, 1, x => {
			
			List<RewardBase> rewards = SingletonMonoBehaviour<AdShowingTimersController>.Instance.GetTimerRewards (timerId);
			
			foreach (RewardBase reward in rewards) {
				reward.Apply();
			}
		});
	}

	void SetMode (bool mode)
	{
		if (mode)
		{
			if (ManagedObjects != null) {
				foreach (var item in ManagedObjects) {
					item.SetActive (true);
				}
			}
			
			if (ManagedAnimations != null)
			{
				foreach (var anim in ManagedAnimations) 
				{
					anim.Play ();
				}
			}
		}
		else
		{
			if (ManagedObjects != null) {
				foreach (var item in ManagedObjects) {
					item.SetActive (false);
				}
			}
		}
	}
}
