/*
 * Adds weapon settings to a fog-revealing, damageable object. Each getter asks
 * RemoteConfigurationCore.Instance for a value under this object and a fixed key, passing the
 * serialized field as the fallback. StoreValuesToRemoteConfiguration publishes the fields as
 * strings after the base classes publish theirs. ReadValuesFromRemoteConfiguration copies resolved
 * values back into the fields after the base classes do the same, so each call runs from
 * DamageableObjectConfigurator down to this class. WeaponConfigurator takes a snapshot of these
 * getters.
 */
using System;
using UnityEngine;

public class ArmedObjectConfigurator : FogRevealingObjectConfigurator {

	[SerializeField]
	private float weaponAngularVelocity;

	[SerializeField]
	private float fireRange;

	[SerializeField]
	private float minFireRange;

	[SerializeField]
	private float attentionRange;

	[SerializeField]
	private float minAttentionRange;

	/// <summary>
	/// Defaults to one shot per round, and a WeaponConfigurator built from this object gets the
	/// same count.
	/// </summary>
	[SerializeField]
	private int maxShotsInRound = 1;

	[SerializeField]
	private float onShotDamage;

	[SerializeField]
	private float delayBetweenRounds;

	[SerializeField]
	private float delayBetweenShotsInRound;

	/// <summary>
	/// Held as an enum but exchanged with remote configuration as its integer value.
	/// </summary>
	[SerializeField]
	private Attributes.WeaponType weaponType;

	/// <summary>
	/// These two arrays are only serialized: they have no key and never pass through remote
	/// configuration, so callers read them exactly as set on the component.
	/// </summary>
	public Attributes.BattleLayer[] ReachableBattleLayers;
	public String[] HitPrefabsNames;

	/// <summary>
	/// Keys under which each value is stored and looked up; renaming one separates it from any
	/// value already stored under the old name.
	/// </summary>
	private const string weaponAngularVelocityKey = "WeaponAngularVelocity";
	private const string fireRangeKey = "FireRange";
	private const string minFireRangeKey = "MinFireRange";
	private const string attentionRangeKey = "AttentionRange";
	private const string minAttentionRangeKey = "MinAttentionRange";
	private const string onShotDamageKey = "OnShotDamage";
	private const string delayBetweenRoundsKey = "DelayBetweenRounds";
	private const string delayBetweenShotsInRoundKey = "DelayBetweenShotsInRound";
	private const string maxShotsInRoundKey = "MaxShotsInRound";
	private const string weaponTypeKey = "WeaponType";

	public float WeaponAngularVelocity {
		get { return RemoteConfigurationCore.Instance.GetObjectsConfigurationValue(this, weaponAngularVelocityKey, weaponAngularVelocity); }
	}

	public float FireRange {
		get { return RemoteConfigurationCore.Instance.GetObjectsConfigurationValue(this, fireRangeKey, fireRange); }
	}

	public float MinFireRange {
		get { return RemoteConfigurationCore.Instance.GetObjectsConfigurationValue(this, minFireRangeKey, minFireRange); }
	}

	public float AttentionRange {
		get { return RemoteConfigurationCore.Instance.GetObjectsConfigurationValue(this, attentionRangeKey, attentionRange); }
	}

	public float MinAttentionRange {
		get { return RemoteConfigurationCore.Instance.GetObjectsConfigurationValue(this, minAttentionRangeKey, minAttentionRange); }
	}

	public float OnShotDamage {
		get { return RemoteConfigurationCore.Instance.GetObjectsConfigurationValue(this, onShotDamageKey, onShotDamage); }
	}

	public float DelayBetweenRounds {
		get {
			return RemoteConfigurationCore.Instance.GetObjectsConfigurationValue(this,
				delayBetweenRoundsKey, delayBetweenRounds);
		}
	}

	/// <summary>
	/// Like the other getters, this reads a remote value stored under delayBetweenShotsInRoundKey
	/// first and falls back to the serialized field.
	/// </summary>
	public float DelayBetweenShotsInRound {
		get {
			return RemoteConfigurationCore.Instance.GetObjectsConfigurationValue(this,
				delayBetweenShotsInRoundKey, delayBetweenShotsInRound);
		}
	}

	public int MaxShotsInRound {
		get { return RemoteConfigurationCore.Instance.GetObjectsConfigurationValue(this, maxShotsInRoundKey, maxShotsInRound); }
	}

	public Attributes.WeaponType WeaponType {
		// The enum is widened to int for the lookup and the result is cast back. A stored value of
		// 2 therefore yields the enum value 2, whether or not a named member has that value.
		get { return (Attributes.WeaponType)RemoteConfigurationCore.Instance.GetObjectsConfigurationValue(this, weaponTypeKey, (int)weaponType); }
	}
	
	protected override void StoreValuesToRemoteConfiguration () {
		base.StoreValuesToRemoteConfiguration();

		RemoteConfigurationCore.StoreObjectConfiguratorValue(weaponAngularVelocityKey, weaponAngularVelocity.ToString());
		RemoteConfigurationCore.StoreObjectConfiguratorValue(fireRangeKey, fireRange.ToString());
		RemoteConfigurationCore.StoreObjectConfiguratorValue(minFireRangeKey, minFireRange.ToString());
		RemoteConfigurationCore.StoreObjectConfiguratorValue(attentionRangeKey, attentionRange.ToString());
		RemoteConfigurationCore.StoreObjectConfiguratorValue(minAttentionRangeKey, minAttentionRange.ToString());
		RemoteConfigurationCore.StoreObjectConfiguratorValue(onShotDamageKey, onShotDamage.ToString());
		RemoteConfigurationCore.StoreObjectConfiguratorValue(delayBetweenRoundsKey, delayBetweenRounds.ToString());
		RemoteConfigurationCore.StoreObjectConfiguratorValue(delayBetweenShotsInRoundKey, delayBetweenShotsInRound.ToString());
		RemoteConfigurationCore.StoreObjectConfiguratorValue(maxShotsInRoundKey, maxShotsInRound.ToString());
		// Stored as the enum's integer text, to match the int lookup in WeaponType.
		RemoteConfigurationCore.StoreObjectConfiguratorValue(weaponTypeKey, ((int)weaponType).ToString());
	}

	protected override void ReadValuesFromRemoteConfiguration () {
		// Base values are refreshed first, so damage and view settings are current before the
		// weapon ones.
		base.ReadValuesFromRemoteConfiguration();

		weaponAngularVelocity = WeaponAngularVelocity;
		fireRange = FireRange;
		minFireRange = MinFireRange;
		onShotDamage = OnShotDamage;
		delayBetweenRounds = DelayBetweenRounds;
		delayBetweenShotsInRound = DelayBetweenShotsInRound;
		maxShotsInRound = MaxShotsInRound;
		weaponType = WeaponType;
	}
}
