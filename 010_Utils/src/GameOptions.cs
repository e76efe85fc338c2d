/*
 * Holds the game-wide settings a designer fills in on one scene component: unit type strings,
 * prefab and material names per unit and building type, selection colors, camera zoom limits,
 * trail caps and resource limits. Awake publishes the component in a static slot and OnDestroy
 * clears it, so the static GetInstance and GetPlayersDesc see an instance only between those two
 * events. The lookup methods turn UnitType and BuildingType values, or a unit type string, into
 * the configured names. The unit lookups throw on unknown types, while the building lookups return
 * an empty string.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public class GameOptions : MonoBehaviour {
    public string levelToLoad;
	
	public bool unfowAllObjects;
	
	public List<ListOfLevels> listOfLevels;
	public List<PlayerProperty> playerProperties;
	
	/// <summary>
	/// These are the strings GetUnitTypeIdByString compares against; changing one in the inspector
	/// changes which text maps to that unit type.
	/// </summary>
	public string buggyType = "Buggy";
	public string buggyAaType = "BuggyAa";
	public string heavyTankType = "HeavyTank";
	public string extraTankType = "ExtraTank";
	public string artilleryType = "Artillery";
	public string missileLauncherType = "MissileLauncher";
	public string healerType = "Healer";
	public string scoutType = "Scout";
	public string helicopterType = "Helicopter";
	public string bomberType = "Bomber";
	public string fighterType = "Fighter";

	/// <summary>
	/// Read by GetUnitPrefabName; the support unit entry is reached through
	/// UnitType.SupportPlatform, which the healer string maps to.
	/// </summary>
	public string buggyPrefabName;
	public string buggyAAPrefabName;
	public string heavyTankPrefabName;
	public string extraTankPrefabName;
	public string artilleryPrefabName;
	public string supportUnitPrefabName;
	public string scoutPrefabName;
	public string missileLauncherPrefabName;
	public string destroyerPrefabName; // Fighter
	public string helicopterPrefabName;
	public string bomberPrefabName;

	/// <summary>
	/// Read by GetUnitMaterialName, which uses the same cases as the prefab lookup above.
	/// </summary>
	public string buggyMaterialName;
	public string buggyAAMaterialName;
	public string heavyTankMaterialName;
	public string extraTankMaterialName;
	public string artilleryMaterialName;
	public string supportUnitMaterialName;
	public string scoutMaterialName;
	public string missileLauncherMaterialName;
	public string destroyerUnitMaterialName; // Fighter
	public string helicopterMaterialName;
	public string bomberMaterialName;

	/// <summary>
	/// Read by GetBuildPrefabName; the building material names below are read by
	/// GetBuildingMaterialName.
	/// </summary>
	public string basePrefabName;
	public string airBasePrefabName;
	public string lightEngineryBasePrefabName;
	public string heavyEngineryBasePrefabName;
	public string turretPrefabName;
	public string turretMark2PrefabName;
	public string airTurretPrefabName;
	public string combinedTurretPrefabName;
	public string controlPoitnPrefabName;
	public string mineFieldPrefabName;
	public string landingSpawnPrefabName;
	public string napalmStrikePrefabName;
	public string missileStrikePrefabName;	
	public string fittingZonePrefabName;
	
	public string baseMaterialName;
	public string airBaseMaterialName;
	public string lightEngineryBaseMaterialName;
	public string heavyEngineryBaseMaterialName;
	public string turretMaterialName;
	public string turretMark2MaterialName;
	public string airTurretMaterialName;
	public string combinedTurretMaterialName;
	public string controlPointMaterialName;
	public string mineFieldMaterialName;
	public string landingSpawnMaterialName;
	public string napalmStrikeMaterialName;
	public string missileStrikeMaterialName;
	public string fittingZoneMaterialName;

	public string unitsSelectionMaterialName;
	public Color32 unitsSelectionColorLocal;
	public Color32 unitsSelectionColorEnemy;
	public Color32 unitsSelectionColorAllies;
	public Color32 unitsSelectionColorNeutral;
	
	public string buildingsSelectionMaterialName;
	public Color32 buildingsSelectionColorLocal;
	public Color32 buildingsSelectionColorEnemy;
	public Color32 buildingsSelectionColorAllies;
	public Color32 buildingsSelectionColorNeutral;
	
	public float ZoomMinDistance;
	public float ZoomMaxDistance;
	
	public int maxUnitTrails;
	public int maxUnitDeathTrails;
	public int maxUnitShadowTrails;
	
	public int maxEnergyValue;
	public int maxLedderAttemptValue;
	public int maxSkullsValue;
	public int maxCreditsValue;
	
	public Money.InternalType refillEnergyMoneyType;
	public int refillEnergyConst;
	public Money.InternalType refillLAttemptMoneyType;
	public int refillLAttemptConst;
		
	/// <summary>
	/// The published instance; InitWithObject sets it from Awake and DeInit clears it from
	/// OnDestroy.
	/// </summary>
	static GameOptions self;
	
	/// <summary>
	/// Seeds five default player entries when none exist yet; field values Unity serializes on the
	/// component are applied after construction and can replace them.
	/// </summary>
	public GameOptions() 
	{
		if(playerProperties == null)
		{
			playerProperties = new List<PlayerProperty>();
			playerProperties.Add(new PlayerProperty("red_player", new Color(1, 0, 0, 1)));			
			playerProperties.Add(new PlayerProperty("green_player", new Color(0, 1, 0, 1)));						
			playerProperties.Add(new PlayerProperty("blue_player", new Color(0, 0, 1, 1)));									
			playerProperties.Add(new PlayerProperty("just_player", new Color(1, 1, 1, 1)));											
			playerProperties.Add(new PlayerProperty("neutral_player", new Color(1, 1, 1, 1)));											
		}
	}
	
	/// <summary>
	/// Returns the published instance's own list, not a copy, so changes made by callers affect the
	/// component; with no live instance it returns a new empty list. The check uses Unity's object
	/// truth test, which is false for a destroyed component as well as for null.
	/// </summary>
	public static List<PlayerProperty> GetPlayersDesc()
	{
		List<PlayerProperty> retVal = new List<PlayerProperty>();
		
		if(self)
		{
			retVal = self.playerProperties; 
		}
		
		return retVal;
	}
	
	/// <summary>
	/// A later call replaces the earlier instance, so with two GameOptions components the one whose
	/// Awake ran last is published.
	/// </summary>
	public static void InitWithObject(GameOptions obj)
	{
		self = obj;
	} 
	
	/// <summary>
	/// Clears the slot unconditionally, so destroying any GameOptions, even one that was not the
	/// published instance, leaves GetInstance returning null.
	/// </summary>
	public static void DeInit()
	{
		self = null;
	}
	
	void Awake()
	{
		InitWithObject(this);
	}
	
	void OnDestroy()
	{
		DeInit();
	}

	/// <summary>
	/// Returns null before any Awake and after an OnDestroy, so callers must check the result.
	/// </summary>
	public static GameOptions GetInstance()
	{
		return self;
	}
	
	/// <summary>
	/// Any BuildingType without a case here falls through to an empty string rather than an error.
	/// </summary>
	public string GetBuildPrefabName(BuildingType type)
	{
		string retVal = string.Empty;
		
		switch(type)
		{
		case BuildingType.LandBase:
			retVal = basePrefabName;
		break;
		case BuildingType.AirBase:
			retVal = airBasePrefabName;
		break;
		case BuildingType.LightEngineryBase:
			retVal = lightEngineryBasePrefabName;
		break;
		case BuildingType.HeavyEngineryBase:
			retVal = heavyEngineryBasePrefabName;
		break;
		case BuildingType.Turret:
			retVal = turretPrefabName;
		break;
		case BuildingType.TurretMark2:
			retVal = turretMark2PrefabName;
		break;
		case BuildingType.AirTurret:
			retVal = airTurretPrefabName;
		break;
		case BuildingType.CombinedTurret:
			retVal = combinedTurretPrefabName;
		break;
		case BuildingType.ControlPoint:
			retVal = controlPoitnPrefabName;
		break;
		case BuildingType.MineField:
			retVal = mineFieldPrefabName;
		break;
		case BuildingType.LandSpawner:
			retVal = landingSpawnPrefabName;
		break;
		case BuildingType.NapalmStrike:
			retVal = napalmStrikePrefabName;
		break;
		case BuildingType.MissileStrike:
			retVal = missileStrikePrefabName;
		break;
		
		case BuildingType.FittingZone:
			retVal = fittingZonePrefabName;
		break;
		
		}
		return retVal;
	}
	
	/// <summary>
	/// Compares in the order written, so if two type strings were set equal the earlier branch
	/// wins; a null or unmatched name yields UnitType.None. With the defaults, "Healer" gives
	/// SupportPlatform and "Fighter" gives Destroyer.
	/// </summary>
	public UnitType GetUnitTypeIdByString(string typeName)
	{
		UnitType retVal = UnitType.None;
		
		if(typeName == buggyType)
		{
			retVal = UnitType.Buggy;
		}
		else if(typeName == buggyAaType)
		{
			retVal = UnitType.BuggyAa;
		}
		else if(typeName == heavyTankType)
		{
			retVal = UnitType.HeavyTank;
		}
		else if(typeName == artilleryType)
		{
			retVal = UnitType.Artillery;
		}
		else if(typeName == extraTankType)
		{
			retVal = UnitType.ExtraTank;
		}
		else if(typeName == missileLauncherType)
		{
			retVal = UnitType.MissileLauncher;
		}
		else if(typeName == healerType)
		{
			retVal = UnitType.SupportPlatform;
		}
		else if(typeName == scoutType)
		{
			retVal = UnitType.Scout;
		}
		else if(typeName == helicopterType)
		{
			retVal = UnitType.Helicopter;
		}
		else if(typeName == bomberType)
		{
			retVal = UnitType.Bomber;
		}
		else if(typeName == fighterType)
		{
			retVal =  UnitType.Destroyer;
		}
		
		return retVal;
	}
	
	/// <summary>
	/// UnitType.None and any type without a case throw NotImplementedException, so passing an
	/// unmatched result of GetUnitTypeIdByString straight here throws.
	/// </summary>
	public string GetUnitPrefabName(UnitType type)
	{
		string prefabName = string.Empty;
		switch(type)
		{
		case UnitType.Buggy:
			prefabName = buggyPrefabName;
		break;
		case UnitType.BuggyAa:
			prefabName = buggyAAPrefabName;
		break;
		case UnitType.HeavyTank:
			prefabName = heavyTankPrefabName;
		break;
		case UnitType.ExtraTank:
			prefabName = extraTankPrefabName;
		break;
		case UnitType.Artillery:
			prefabName = artilleryPrefabName;
		break;
		case UnitType.SupportPlatform:
			prefabName = supportUnitPrefabName;
		break;
		case UnitType.Helicopter:
			prefabName = helicopterPrefabName;
		break;
		case UnitType.Bomber:
			prefabName = bomberPrefabName;
		break;
		case UnitType.Scout:
			prefabName = scoutPrefabName;
		break;
		case UnitType.Destroyer:
			prefabName = destroyerPrefabName;
		break;
		case UnitType.MissileLauncher:
			prefabName = missileLauncherPrefabName;
		break;
		default:
			throw new NotImplementedException("Unknown unit type " + type.ToString());
		
		}	
		
		return prefabName;
	}
	
	/// <summary>
	/// Uses the same cases and throws on the same unknown types as GetUnitPrefabName.
	/// </summary>
	public string GetUnitMaterialName(UnitType type)
	{
		string materialName = string.Empty;
		switch(type)
		{
		case UnitType.Buggy:
			materialName = buggyMaterialName;		
		break;
		case UnitType.BuggyAa:
			materialName = buggyAAMaterialName;
		break;
		case UnitType.HeavyTank:
			materialName = heavyTankMaterialName;
		break;
		case UnitType.ExtraTank:
			materialName = extraTankMaterialName;
		break;
		case UnitType.Artillery:
			materialName = artilleryMaterialName;
		break;
		case UnitType.SupportPlatform:
			materialName = supportUnitMaterialName;
		break;
		case UnitType.Helicopter:
			materialName = helicopterMaterialName;
		break;
		case UnitType.Bomber:
			materialName = bomberMaterialName;
		break;
		case UnitType.Scout:
			materialName = scoutMaterialName;
		break;
		case UnitType.Destroyer:
			materialName = destroyerUnitMaterialName;
		break;
		case UnitType.MissileLauncher:
			materialName = missileLauncherMaterialName;
		break;
		default:
			throw new NotImplementedException("Unknown unit type " + type.ToString());
		
		}			
		
		return materialName;
	}	
	
	/// <summary>
	/// Unlike the unit lookup, an unlisted building type returns an empty string instead of
	/// throwing.
	/// </summary>
	public string GetBuildingMaterialName(BuildingType type)
	{
		string materialName = string.Empty;
		
		switch(type)
		{
		case BuildingType.LandBase:
			materialName = baseMaterialName;
		break;
		case BuildingType.AirBase:
			materialName = airBaseMaterialName;
		break;
		case BuildingType.LightEngineryBase:
			materialName = lightEngineryBaseMaterialName;
		break;
		case BuildingType.HeavyEngineryBase:
			materialName = heavyEngineryBaseMaterialName;
		break;
		case BuildingType.Turret:
			materialName = turretMaterialName;
		break;
		case BuildingType.TurretMark2:
			materialName = turretMark2MaterialName;
		break;
		case BuildingType.AirTurret:
			materialName = airTurretMaterialName;
		break;
		case BuildingType.CombinedTurret:
			materialName = combinedTurretMaterialName;
		break;
		case BuildingType.ControlPoint:
			materialName = controlPointMaterialName;
		break;
		case BuildingType.MineField:
			materialName = mineFieldMaterialName;
		break;
		case BuildingType.NapalmStrike:
			materialName = napalmStrikeMaterialName;
		break;
		case BuildingType.MissileStrike:
			materialName = missileStrikeMaterialName;
		break;
		case BuildingType.FittingZone:
			materialName = fittingZoneMaterialName;
		break;
		case BuildingType.LandSpawner:
			materialName = landingSpawnMaterialName;
		break;
		}
		
		return materialName;
	}
	
	/// <summary>
	/// An index outside the list returns a default Color32 with every channel zero, so a bad index
	/// shows up as transparent black rather than an exception.
	/// </summary>
	public Color32 GetPlayerColor(int index)
	{
		Color32 retVal = new Color32();
		
		if(index >= 0 && index < playerProperties.Count)
		{
			retVal = playerProperties[index].playerColor;
		}
		
		return retVal;
	}
	
	#region Properties
		public int GetPlayerDescCount()
		{
			return playerProperties.Count;
		}
		
		/// <summary>
		/// Out-of-range indexes give an empty string; with the constructor's default list, index 2
		/// is "blue_player".
		/// </summary>
		public string GetPlayerName(int index)
		{
			string retVal = string.Empty;
			
			if(index >= 0 && index < playerProperties.Count)
			{
				retVal = playerProperties[index].playerAlias;
			}
			
			return retVal;
		}
	#endregion Properties
}
