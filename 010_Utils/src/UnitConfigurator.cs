/*
 * Adds movement settings, maximum speed and angular speed, on top of the armed-object chain. Both
 * use the same remote lookup with field fallback, and Store and Read run the base chain before
 * their own keys.
 */
using UnityEngine;

public class UnitConfigurator : ArmedObjectConfigurator {


	[SerializeField]
	private float maxSpeed;

	/// <summary>
	/// Starts at 360, which is also the fallback when no remote value is stored.
	/// </summary>
	[SerializeField]
	private float angularSpeed = 360;

	private const string maxSpeedKey = "MaxSpeed";
	private const string angularSpeedKey = "AngularSpeed";

	public float MaxSpeed 
	{
		get { return RemoteConfigurationCore.Instance.GetObjectsConfigurationValue(this, maxSpeedKey, maxSpeed); }
	}

	public float AngularSpeed 
	{
		get { return RemoteConfigurationCore.Instance.GetObjectsConfigurationValue(this, angularSpeedKey, angularSpeed); }
	}
	
	protected override void StoreValuesToRemoteConfiguration()
	{
		base.StoreValuesToRemoteConfiguration();

		RemoteConfigurationCore.StoreObjectConfiguratorValue(maxSpeedKey, maxSpeed.ToString());
		RemoteConfigurationCore.StoreObjectConfiguratorValue(angularSpeedKey, angularSpeed.ToString());
	}
	
	protected override void ReadValuesFromRemoteConfiguration()
	{
		base.ReadValuesFromRemoteConfiguration();

		maxSpeed = MaxSpeed;
		angularSpeed = AngularSpeed;
	}

}
