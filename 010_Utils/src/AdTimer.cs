/*
 * Represents one ad cooldown keyed by timerId. Its length comes from hours, minutes and seconds
 * that remote configuration can override, and its reached state is stored in the ads profile
 * component. Its rewards are the RewardBase components beneath it. A time-events subscription
 * drives it: when a tick for this id arrives with a positive reach count, the count is reset and
 * reached becomes true until a caller clears it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdTimer : MonoBehaviour, IRemoteConfigurationSeriazable
{
	[SerializeField]
	private int hours;
	[SerializeField]
	private int minutes;
	[SerializeField]
	private int seconds;

	private static string hoursKey = "Hours";
	private static string minutesKey = "Minutes";
	private static string secondsKey = "Seconds";

	private int Hours
	{
		get { return RemoteConfigurationCore.Instance.GetAdsTimerValue(this, hoursKey, hours); }
	}
	
	private int Minutes
	{
		get { return RemoteConfigurationCore.Instance.GetAdsTimerValue(this, minutesKey, minutes); }
	}

	private int Seconds
	{
		get { return RemoteConfigurationCore.Instance.GetAdsTimerValue(this, secondsKey, seconds); }
	}

	private List<RewardBase> rewards;

	public string timerId;
	public bool loop;
	public TimeSpan time;

	private HCPlayerProfileAds profile;

	/// <summary>
	/// Without the ads profile component, reads give false and writes are dropped.
	/// </summary>
	public bool reached
	{
		set
		{
			if (profile != null)
			{
				profile.SetTimerStatus(timerId, value);
			}
		}
		get
		{
			if (profile != null)
			{
				return profile.GetTimerStatus(timerId);
			}

			return false;
		}
	}

	public List<RewardBase> GetRewards()
	{
		return rewards;
	}

	void Awake()
	{
		// Built once here from the remote-resolved values. HCPlayerProfile.Instance must already
		// exist when this Awake runs.
		time = new TimeSpan(Hours, Minutes, Seconds);
		profile = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileAds>();
		rewards = new List<RewardBase>();
		GetComponentsInChildren(rewards);
	}

	public void Subscribe(HCPlayerProfileTimeEvents profile)
	{
		profile.SubscribeTimeEvent(timerId, OnTimerTick);
	}

	/// <summary>
	/// The local profile is the time-events component, not the ads component held in the field.
	/// Resetting the reach count before setting reached means each reach is handled once.
	/// </summary>
	public void OnTimerTick(string timeEventId)
	{
		if (timeEventId == timerId)
		{
			var profile = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileTimeEvents>();
			if (profile != null)
			{
				int count = profile.GetReachCount(timerId);
				if (count > 0)
				{
					profile.ResetReach(timerId);
					reached = true;
				}
			}
		}
	}

	public void StoreToRemoteConfiguration()
	{
		RemoteConfigurationCore.BeginAdsTimerConfigurator(this.gameObject);
		StoreValuesToRemoteConfiguration();
		RemoteConfigurationCore.EndAdsTimerConfigurator();
	}

	private void StoreValuesToRemoteConfiguration()
	{
		RemoteConfigurationCore.StoreAdsTimerConfiguratorValue(hoursKey, hours.ToString());
		RemoteConfigurationCore.StoreAdsTimerConfiguratorValue(minutesKey, minutes.ToString());
		RemoteConfigurationCore.StoreAdsTimerConfiguratorValue(secondsKey, seconds.ToString());

		// The rewards block is opened with the first child, but the rewards are gathered from this
		// object and all its active descendants.
		if (transform.childCount > 0)
		{
			RemoteConfigurationCore.BeginAdsRewards(gameObject.transform.GetChild(0).gameObject);
			RewardBase[] rewards = GetComponentsInChildren<RewardBase>();

			if (rewards.Length > 0)
			{
				for (int i = 0; i < rewards.Length; i++)
				{
					if (rewards[i] != null)
					{ 
						IRemoteConfigurationSeriazable serializable = rewards[i] as IRemoteConfigurationSeriazable;
						if (serializable != null)
						{
							serializable.StoreToRemoteConfiguration();
						}
					}
				}
			}

			RemoteConfigurationCore.EndAdsRewards();
		}
	}

	public void ReadFromRemoteConfiguration()
	{
		// Only the fields change here; time keeps the value computed in Awake.
		hours = Hours;
		minutes = Minutes;
		seconds = Seconds;
	}
}
