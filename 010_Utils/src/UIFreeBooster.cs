/*
 * Drives the daily free booster panel. Each frame Update reads the time left on the
 * "daily_booster" timer from the player profile, draws it as a two-part countdown, and activates
 * ManagedObjects and plays ManagedAnimations once the time has run out. TakeBoosterPress works
 * only when that timer is over. It resets the timer, grants "first_booster" on the first claim and
 * "standart_booster" after that, stores the profile, sends three analytics events, and loads the
 * booster scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIFreeBooster : MonoBehaviour
{
	public GameObject TimeSeparator;
	public Text TimeFirstDigits;
	public Text TimeSecondDigits;
	public Text TimeReadyText;

	[SerializeField]
	GameObject[] ManagedObjects;

	[SerializeField]
	Animation[] ManagedAnimations;
	
	DateTime startTime;

	void Start()
	{
		startTime = DateTime.Now;
		SetMode(false);
	}

	/// <summary>
	/// For time remaining, the display reads hours:minutes from one hour upward and minutes:seconds
	/// below that. For example, 1h05m30s shows "01" "05" and 4m07s shows "04" "07".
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
			
			// The separator is lit in the upper half of each second, so it blinks once a second:
			// 700 ms shows it and 300 ms hides it.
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

	/// <summary>
	/// This runs every frame, so SetMode(true) and its Play calls repeat on each frame for as long
	/// as the timer is over.
	/// </summary>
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
		if (HCPlayerProfile.Instance)
		{
			HCPlayerProfileTimeEvents timeEvents = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileTimeEvents>();
			
			if (timeEvents != null)
			{
				TimeSpan ts = timeEvents.GetTimeLeft("daily_booster");
				SetTimeFormattedString(ts);
				ActializeBoosterEnabler(ts);
			}
		}
	}

	public void TakeBoosterPress()
	{
		if (HCPlayerProfile.Instance)
		{
			HCPlayerProfileTimeEvents timeEvents = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileTimeEvents>();
			HCPlayerprofileBooster boosters = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerprofileBooster>();
			HCPlayerProfileLocalProperties properties = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileLocalProperties>();
			
			// All three profile components must exist and the timer must be over; otherwise the
			// press does nothing.
			if (timeEvents != null && boosters != null && properties != null && timeEvents.IsOver("daily_booster"))
			{
				timeEvents.ResetTimer("daily_booster");
				
				bool firstDailyBooster = false;
				
				// A true result means an earlier claim happened, so the standard booster is given.
				// Otherwise the flag is set first, so the next claim takes the standard branch.
				if (properties.GetProperty ("first_daily_booster", firstDailyBooster))
				{
					boosters.TakeBooster("standart_booster", 1);
				}
				else
				{
					properties.SetProperty ("first_daily_booster", true);
					boosters.TakeBooster("first_booster", 1);
				}
				
				// The profile is stored before the analytics events and the scene load, so the
				// reset timer and new booster are already saved when the scene changes.
				HCPlayerProfile.Instance.Store();
				
				// analytics events
				DailyBoosterWasOpenedAnalyticsEvent analyticsEvent = AnalyticsManager.Instance.GetEvent<DailyBoosterWasOpenedAnalyticsEvent>();
				analyticsEvent.Activate();
				
				DailyBoosterFarmAnalyticsEvent empireFirstdayAnalyticsEvent = AnalyticsManager.Instance.GetEvent<DailyBoosterFarmAnalyticsEvent>();
				empireFirstdayAnalyticsEvent.SetState(DailyBoosterFarmAnalyticsEvent.FarmState.TookBooster);

				DailyBoosterFailAnalyticsEvent failEvent = AnalyticsManager.Instance.GetEvent<DailyBoosterFailAnalyticsEvent>();
				failEvent.BoosterIsTaken();
				
				GlobalControllers.Instance.LevelLoadController.LoadLevel("BoosterScreen", "", "MainScreen");
			}
		}
	}

	/// <summary>
	/// True activates the objects and plays the animations. False only deactivates the objects and
	/// does not stop the animations.
	/// </summary>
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
