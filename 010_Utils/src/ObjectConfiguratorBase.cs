/*
 * Derived components supply value writes and reads. Storing wraps the writes between
 * BeginObjectConfigurator for this object and EndObjectConfigurator, while reading calls the
 * derived read directly.
 */
using UnityEngine;

public abstract class ObjectConfiguratorBase : MonoBehaviour, IRemoteConfigurationSeriazable
{
	public void StoreToRemoteConfiguration()
	{
		RemoteConfigurationCore.BeginObjectConfigurator( this );
		StoreValuesToRemoteConfiguration();
		RemoteConfigurationCore.EndObjectConfigurator();
	}
	
	protected abstract void StoreValuesToRemoteConfiguration();
	
	public void ReadFromRemoteConfiguration()
	{
		ReadValuesFromRemoteConfiguration();
	}
	
	protected abstract void ReadValuesFromRemoteConfiguration();
}
