/*
 * Runs one scene-persistent controller over the AdTimer and AdCounter components under its object
 * and answers ready, reward and tick queries by id. Start fills both lists, fetches the ads and
 * time-event profile components, fills the ad timers and subscribes each timer to time events. The
 * id lookups read lists that only Init fills. Ready state and the ads-enabled flag live in the ads
 * profile component, not here. The remote-configuration pair handles two names of its own and then
 * passes the call on to each direct child's timer and counter.
 */
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class AdShowingTimersController : SingletonMonoBehaviour<AdShowingTimersController>, IRemoteConfigurationSeriazable
{
	[SerializeField]
	private string enableAdsCampaignName;
	[SerializeField]
	private string enableAdsLevelName;

	private static string enableAdsCampaignKey = "EnableCampaignName";
	private static string enableAdsLevelKey = "EnableLevelName";

	/// <summary>
	/// Asks remote configuration for the value under the campaign key and passes in the serialized
	/// field alongside the key.
	/// </summary>
	public string EnableAdsCampaignName
	{
		get { return RemoteConfigurationCore.Instance.GetAdsConfigurationValue(enableAdsCampaignKey, enableAdsCampaignName); }
	}
	
	public string EnableAdsLevelName
	{
		get { return RemoteConfigurationCore.Instance.GetAdsConfigurationValue(enableAdsLevelKey, enableAdsLevelName); }
	}

	private HCPlayerProfileAds timersProfile;

	/// <summary>
	/// Start assigns the profile, so before it runs, reads return false and writes are dropped.
	/// </summary>
	public bool adsEnabled
	{
		set
		{
			if (timersProfile != null)
			{
				timersProfile.SetAdsEnabled(value);
			}
		}
		get
		{
			if (timersProfile != null)
			{
				return timersProfile.isAdsEnabled();
			}
			return false;
		}
	}

	private List<AdTimer> timers;
	/// <summary>
	/// If this is accessed before Start, it fills both lists itself.
	/// </summary>
	public List<AdTimer> Timers
	{
		get
		{
			if (timers == null)
			{
				Init();
			}

			return timers;
		}
	}

	private List<AdCounter> counters;

	void Init()
	{
		timers = new List<AdTimer>();
		counters = new List<AdCounter>();

		// This overload collects matching components on this object and on its active descendants
		// at any depth.
		GetComponentsInChildren(timers);
		GetComponentsInChildren(counters);
	}

	protected override void Awake()
	{
		Object.DontDestroyOnLoad(gameObject);
		base.Awake();
	}

	void Start()
	{
		Init();

		var timeEvents = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileTimeEvents>();
		timersProfile = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileAds>();

		if (timeEvents != null)
		{
			timeEvents.FillAdsTimers();
			foreach (AdTimer timer in timers)
			{
				timer.Subscribe(timeEvents);
			}
		}
	}

	public List<RewardBase> GetTimerRewards(string timerId)
	{
		// Reads timers directly, so a call before Start or Timers throws on the null list. The
		// first timer with the id wins, and an unknown id gives null.
		foreach (AdTimer timer in timers)
		{
			if (timer.timerId == timerId)
			{
				return timer.GetRewards();
			}
		}

		return null;
	}

	public bool isTimerReady(string timerId)
	{
		foreach (AdTimer timer in timers)
		{
			if (timer.timerId == timerId)
			{
				return timer.reached;
			}
		}

		return false;
	}

	/// <summary>
	/// This writes false to the profile. The timer reports ready again only after a later tick with
	/// a positive reach count.
	/// </summary>
	public void UseTimer(string timerId)
	{
		foreach (AdTimer timer in timers)
		{
			if (timer.timerId == timerId)
			{
				timer.reached = false;
				break;
			}
		}
	}

	public bool CounterTick(string id)
	{
		foreach (AdCounter counter in counters)
		{
			if (counter.id == id)
			{
				return counter.Tick();
			}
		}

		return false;
	}

	public void StoreToRemoteConfiguration()
	{
		RemoteConfigurationCore.BeginAdsConfigurator(this);
		StoreValuesToRemoteConfiguration();
		RemoteConfigurationCore.EndAdsConfigurator();
	}

	protected virtual void StoreValuesToRemoteConfiguration()
	{
		RemoteConfigurationCore.StoreAdsConfiguratorValue(enableAdsCampaignKey, enableAdsCampaignName);
		RemoteConfigurationCore.StoreAdsConfiguratorValue(enableAdsLevelKey, enableAdsLevelName);

		// Only direct children are visited here, while Init searches every depth.
		for (int i = 0; i < transform.childCount; i++)
		{
			AdTimer AdT = transform.GetChild(i).GetComponent<AdTimer>();
			if (null != AdT) (AdT as IRemoteConfigurationSeriazable).StoreToRemoteConfiguration();

			AdCounter AC = transform.GetChild(i).GetComponent<AdCounter>();
			if (null != AC) (AC as IRemoteConfigurationSeriazable).StoreToRemoteConfiguration();
		}
	}

	public void ReadFromRemoteConfiguration()
	{
		// Copies the resolved values into the serialized fields so that a later store writes them
		// back.
		enableAdsCampaignName = EnableAdsCampaignName;
		enableAdsLevelName = EnableAdsLevelName;

		for (int i = 0; i < transform.childCount; i++)
		{
			AdTimer AdT = transform.GetChild(i).GetComponent<AdTimer>();
			if (null != AdT) (AdT as IRemoteConfigurationSeriazable).ReadFromRemoteConfiguration();

			AdCounter AC = transform.GetChild(i).GetComponent<AdCounter>();
			if (null != AC) (AC as IRemoteConfigurationSeriazable).ReadFromRemoteConfiguration();
		}
	}
}
