/*
 * Base of the configurator chain for objects that can be damaged: armor, health, armor type,
 * target priority, bounty and kill score. Each getter resolves its value through
 * RemoteConfigurationCore.Instance, keyed by this object and a constant name, with the serialized
 * field as the default. Store publishes every field as a string, and Read writes the resolved
 * values back into the fields. Subclasses call both first and then handle their own keys.
 */
using UnityEngine;

public class DamageableObjectConfigurator : ObjectConfiguratorBase {

	[SerializeField]
	private float armor;

	[SerializeField]
	private float maxHealth;

	[SerializeField]
	private Attributes.ArmorType armorType;

	[SerializeField]
	private float targetPriority;

	[SerializeField]
	private int bounty;

	[SerializeField]
	private int scoresForKill;

	private const string armorKey = "Armor";
	private const string maxHealthKey = "MaxHealth";
	private const string armorTypeKey = "ArmorType";
	private const string targetPriorityKey = "TargetPriority";
	private const string bountyKey = "Bounty";
	private const string scoresForKillKey = "ScoresForKill";

	public float Armor {
		get { return RemoteConfigurationCore.Instance.GetObjectsConfigurationValue(this, armorKey, armor); }
	}

	public float MaxHealth {
		get { return RemoteConfigurationCore.Instance.GetObjectsConfigurationValue(this, maxHealthKey, maxHealth); }
	}

	public Attributes.ArmorType ArmorType {
		// Armor type is looked up as an int and cast back to the enum.
		get { return (Attributes.ArmorType) RemoteConfigurationCore.Instance.GetObjectsConfigurationValue(this, armorTypeKey, (int)armorType); }
	}

	public float TargetPriority {
		get { return RemoteConfigurationCore.Instance.GetObjectsConfigurationValue(this, targetPriorityKey, targetPriority); }
	}

	public int Bounty {
		get { return RemoteConfigurationCore.Instance.GetObjectsConfigurationValue(this, bountyKey, bounty); }
	}

	public int ScoresForKill {
		get { return RemoteConfigurationCore.Instance.GetObjectsConfigurationValue(this, scoresForKillKey, scoresForKill); }
	}

	protected override void StoreValuesToRemoteConfiguration () {
		RemoteConfigurationCore.StoreObjectConfiguratorValue(armorKey, armor.ToString());
		RemoteConfigurationCore.StoreObjectConfiguratorValue(maxHealthKey, maxHealth.ToString());
		// Enums go out as their integer text, to match the int-typed lookup in ArmorType.
		RemoteConfigurationCore.StoreObjectConfiguratorValue(armorTypeKey, ((int)armorType).ToString());
		RemoteConfigurationCore.StoreObjectConfiguratorValue(targetPriorityKey, targetPriority.ToString());
		RemoteConfigurationCore.StoreObjectConfiguratorValue(bountyKey, bounty.ToString());
		RemoteConfigurationCore.StoreObjectConfiguratorValue(scoresForKillKey, scoresForKill.ToString());
	}

	/// <summary>
	/// Each assignment goes through its getter, so a field keeps its own value when the lookup
	/// falls back to it.
	/// </summary>
	protected override void ReadValuesFromRemoteConfiguration () {
		armor = Armor;
		maxHealth = MaxHealth;
		armorType = ArmorType;
		targetPriority = TargetPriority;
		bounty = Bounty;
		scoresForKill = ScoresForKill;
	}

}
