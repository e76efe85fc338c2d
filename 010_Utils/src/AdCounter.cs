/*
 * Counts ad opportunities per counter id and reports when an ad is due. The tick count lives in
 * the player profile under this component's id, so it persists outside the component. The
 * threshold comes from remote configuration under a fixed key, with the serialized showEvery
 * passed along. StoreToRemoteConfiguration and ReadFromRemoteConfiguration write that value out
 * and read it back.
 */
using UnityEngine;

public class AdCounter : MonoBehaviour, IRemoteConfigurationSeriazable
{
	private static string counterKey = "CounterValue";

	[SerializeField]
	private int showEvery;

	public string id;

	private HCPlayerProfileAds profile;
	
	/// <summary>
	/// Reads and writes go straight to the profile set in Start, so this property, and Tick with
	/// it, can only be used after Start has run.
	/// </summary>
	private int currentTicks
	{
		get
		{
			return	profile.GetCounterTicks(id);
		}
		set
		{
			profile.SetCounterTicks(id, value) ;
		}
	}

	public int ShowEvery
	{
		get
		{
			return RemoteConfigurationCore.Instance.GetAdsCounterValue(this, AdCounter.counterKey, showEvery);
		}
	}
	
	void Start()
	{
		profile = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileAds>();
	}

	/// <summary>
	/// Returns true once every ShowEvery calls and resets the count. With ShowEvery 3, the first
	/// two calls give 1 and 2 and return false. The third reaches 3, sets the count to 0 and
	/// returns true.
	/// </summary>
	public bool Tick()
	{
		currentTicks++;
		Debug.Log( "ad counter tick. current val"+currentTicks.ToString() +", needed val "+ ShowEvery.ToString() );
		if (currentTicks >= ShowEvery)
		{
			currentTicks = 0;
			return true;
		}
		return false;
	}

	public void StoreToRemoteConfiguration()
	{
		// Begin and End wrap the store, so the key is written under this gameObject's
		// configurator.
		RemoteConfigurationCore.BeginAdsCounterConfigurator(gameObject);
		StoreValuesToRemoteConfiguration();
		RemoteConfigurationCore.EndAdsCounterConfigurator();
	}
	
	private void StoreValuesToRemoteConfiguration()
	{
		RemoteConfigurationCore.StoreAdsCounterConfiguratorValue(AdCounter.counterKey, showEvery.ToString());
	}
	
	public void ReadFromRemoteConfiguration()
	{
		// Copies the remotely resolved threshold into the serialized field, so later stores write
		// the remote value.
		showEvery = ShowEvery;
	}
}
