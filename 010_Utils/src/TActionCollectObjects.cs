/*
 * Adds at most one map object to the tutorial objects collection, taken from the player looked up
 * by ownerPlayerIndex. Execute first resolves the type names. TryToCollect then scans that
 * player's units and, only if none qualified, the buildings, stopping at the first object that
 * passes every enabled filter (fog, health, alive, type) and is not already collected. localPlayer
 * and typesToCollect are set at the start of Execute and cleared at its end, so the Check methods
 * rely on being called from within it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class TActionCollectObjects : TutorialActionBase 
{

	public int ownerPlayerIndex;

	public bool collectAmongstUnits;
	public bool collectAmongstBuildings;

	public bool compareVisibility;
	public bool collectVisible;

	public bool compareHealth;
	public bool collectIfHealthIsBelowThreshold = true;
	public bool healthIsRelative = true;
	public float healthThreshold = 1.0f;

	public bool compareAliveStatus;

	public bool compareType;
	public string[] typeNamesToCollect;

	Player	localPlayer;
	Type[]	typesToCollect;

	public override void Execute()
	{
		localPlayer = BattleControllers.GetPlayersController().GetLocalPlayer();

		//converting strings to actual types
		typesToCollect = new Type[typeNamesToCollect.Length];
		for(int i=0;i<typesToCollect.Length;i++)
		{
			// With throwOnError false an unresolvable name gives null, and a null entry never
			// matches an object's type.
			typesToCollect[i] = Type.GetType(typeNamesToCollect[i],false);
		}

		Player owner = BattleControllers.GetPlayersController().GetPlayerById(ownerPlayerIndex);
		bool addedAtLeastOneObject = false;

		if(collectAmongstUnits)
		{
			addedAtLeastOneObject = TryToCollect(owner.GetUnitsOnMap());
		}

		if(!addedAtLeastOneObject && collectAmongstBuildings)
		{
			addedAtLeastOneObject = TryToCollect(owner.GetBuildingsOnMap());
		}

		//clearing stuff
		typesToCollect = null;
		localPlayer = null;
	}

	bool TryToCollect(ICollection  objects)
	{
		bool addedAtLeastOneObject = false;
		foreach(ObvoNexGameObject sgo in objects)
		{
			bool shouldCollect = true;

			//1. check visibility
			if(shouldCollect && compareVisibility)
			{
				shouldCollect = shouldCollect && CheckVisibility(sgo);
			}
			//2. check health
			if(shouldCollect && compareHealth)
			{
				shouldCollect = shouldCollect && CheckHealth(sgo);
			}
			//3. check alive status
			if(shouldCollect && compareAliveStatus)
			{
				shouldCollect = shouldCollect && CheckAliveStatus(sgo);
			}
			//4. check type
			if(shouldCollect && compareType)
			{
				shouldCollect = shouldCollect && CheckType(sgo);
			}
			//5. check whether it is already in collection
			if(shouldCollect)
			{
				// This check always applies, so an object already collected is passed over and the
				// next candidate is tried.
				shouldCollect = shouldCollect && CheckInCollection(sgo);
			}
		
			//if we need to add it
			if(shouldCollect)
			{
			   	TutorialManager.Instance.AddToObjectsCollection(sgo);
                addedAtLeastOneObject = true;           
                break;
			}
		}

		return addedAtLeastOneObject;
	}

	bool CheckVisibility(ObvoNexGameObject sgo)
	{
		return !localPlayer.IsGameObjectUnderFog(sgo);
	}

	bool CheckHealth(ObvoNexGameObject sgo)
	{
		float healthToCheck = healthIsRelative ? sgo.RelativeHealth : sgo.Health;

		// With the defaults (relative health, threshold 1.0), an object at 0.4 passes when
		// collecting at or below the threshold, while collecting at or above it needs at least
		// 1.0. Both comparisons include equality.
		return collectIfHealthIsBelowThreshold? 
			healthToCheck <= healthThreshold :
			healthToCheck >= healthThreshold;
	}

	bool CheckAliveStatus(ObvoNexGameObject sgo)
	{
		return sgo.IsAlive();
	}

	bool CheckType(ObvoNexGameObject sgo)
	{
		bool	flagToReturn = true;
		// An empty type list matches any object.
		if(typesToCollect.Length > 0)
		{
			flagToReturn = Array.IndexOf(typesToCollect,sgo.GetType()) >= 0;
		}
		return flagToReturn;		 
	}

	bool CheckInCollection(ObvoNexGameObject sgo)
	{
		var collection = TutorialManager.Instance.GetObjectsCollection();
		return !collection.Contains(sgo);
	}

}
