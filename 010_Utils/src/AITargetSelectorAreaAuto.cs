using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Class designed to automatically find the most crowded area of a certain radius.
/// </summary>
public class AITargetSelectorAreaAuto : AITargetSelectorAreaBase
{
	/// <summary>
	/// Radius of a single area of interest.
	/// </summary>
	[SerializeField]
	private float areaRadius;
	/// <summary>
	/// Minimum amount of units required for an area to be considered a valid target.
	/// </summary>
	[SerializeField]
	private int minimumUnitsInArea;

	/// <summary>
	/// Determines whether health criteria is used or not.
	/// </summary>
	[SerializeField]
	private bool useHealth;
	/// <summary>
	/// Health threshold.
	/// </summary>
	[SerializeField]
	private float healthThreshold;
	/// <summary>
	/// Determines whether absolute health value or relative health (health scaled from 0 to 1) is used.
	/// </summary>
	[SerializeField]
	private bool healthIsRelative;
	/// <summary>
	/// Determines if health is taken into account if it is lower or greater then the threshold.
	/// </summary>
	[SerializeField]
	private bool healthIsBelowThreshold = true;

	/// <summary>
	/// Determines whether to take units into account.
	/// </summary>
	[SerializeField]
	public bool allowUnitsSelection;
	/// <summary>
	/// Determines whether to take buildings into account.
	/// </summary>
	[SerializeField]
	public bool allowBuildingsSelection;
	/// <summary>
	/// Class names (which are the same as prefab names) to use during search. If array is empty or null - no type check is performed.
	/// String is used as a storage at this moment due to array property drawer limitations in Unity editor.
	/// </summary>
	[HideInInspector]
	public string[] typeNamesToCheck;

	/// <summary>
	/// Determines whether to count own or enemy units.
	/// </summary>
	[SerializeField]
	private bool selectAmongOwnObjects;
	/// <summary>
	/// Determines whether to exclide enemy units from own units search.
	/// </summary>
	[SerializeField]
	private bool excludeOtherOwners;
	/// <summary>
	/// Determines battle layer to range the attack
	/// </summary>
	[SerializeField]
	private Attributes.BattleLayer battleLayer = Attributes.BattleLayer.Land;

	private Vector3 optimalAreaCenter;
	private int optimalObjectsCount;

	protected override void SearchForTarget()
	{
		StartSearch();
		DoSearchIterations();
		EndSearch();
	}

	/// <summary>
	/// Resets search result parameters.
	/// </summary>
	private void StartSearch()
	{
		optimalObjectsCount = 0;
	}

	/// <summary>
	/// Goes through all the objects in bounds of search factors and counts them if they are relevant to the search.
	/// </summary>
	private void DoSearchIterations()
	{
		// The areaOwner and otherOwner names here are not the Player passed on as areaOwner below;
		// fog is always checked for the AI host player.
		Player player = BattleControllers.GetPlayersController().GetPlayerById(AIManager.Instance.HostPlayerId);

		Player areaOwner = selectAmongOwnObjects ? player : BattleControllers.GetPlayersController().GetLocalPlayer();
		Player otherOwner = selectAmongOwnObjects ? BattleControllers.GetPlayersController().GetLocalPlayer() : player;

		List<ObvoNexGameObject> objects = areaOwner.GetOwnObjectsOnMap(allowUnitsSelection, allowBuildingsSelection);
		// When excludeOtherOwners is off both flags are false, so this list is not used.
		List<ObvoNexGameObject> otherObjects = otherOwner.GetOwnObjectsOnMap(excludeOtherOwners && allowUnitsSelection, excludeOtherOwners && allowBuildingsSelection);

		foreach (ObvoNexGameObject obj in objects)
		{
			// This variable contains calculations relative to a particular object.
			Vector3 currentAreaCenter = obj.GetSimulationPosition();

			int currentObjectsCount = SearchAreaAroundPoint(ref currentAreaCenter, objects, player);

			if (excludeOtherOwners)
			{
				// Objects of the other side inside the plain radius are subtracted, so the net
				// count can drop to zero or below and then never wins.
				currentObjectsCount -= TestAreaForObjects(currentAreaCenter, otherObjects, player);
			}

			// Strictly greater: ties keep the earlier center, and a zero best count keeps the
			// previous search's center.
			if (currentObjectsCount > optimalObjectsCount)
			{
				optimalObjectsCount = currentObjectsCount;
				optimalAreaCenter = currentAreaCenter;
			}
		}
	}

	/// <summary>
	/// Searches for and counts all objects located in bounds of certain "area". The goal of this funcion is to fit maximum amount of objects in an area of interest, but it's eazy to understand how it works visually.
	/// </summary>
	/// <param name="currentAreaCenter">Starting point.</param>
	/// <param name="objects">Objects to search among.</param>
	/// <param name="areaOwner">Area among whose player the search is performed.</param>
	/// <returns>Total number of objects in area.</returns>
	private int SearchAreaAroundPoint(ref Vector3 currentAreaCenter, List<ObvoNexGameObject> objects, Player areaOwner)
	{
		// Search distance around the current center. Starts as the diameter of the area of interest.
		float targetSize = areaRadius * 2;

		// Slot 0 holds the starting point itself, so the box always includes it and it is left out
		// of the returned count.
		List<Vector3> objectPositions = new List<Vector3>(); // Array of points to do calculations with
		objectPositions.Add(currentAreaCenter);

		// The result depends on list order, because each accepted object moves the center and
		// shrinks the reach for later ones.
		foreach (ObvoNexGameObject obj in objects)
		{
			if (CheckIfDistanceIsSuitable(obj, currentAreaCenter, targetSize) && CheckIfTypeIsSuitable(obj) && CheckIfHealthIsSuitable(obj) && CheckIfObjectIsSuitable(obj, areaOwner))
			{
				objectPositions.Add(obj.GetSimulationPosition());
				
				// Calculate new target center.
				float minX = objectPositions[0].x, minZ = objectPositions[0].z, maxX = objectPositions[0].x, maxZ = objectPositions[0].z;
				for (int i = 1; i < objectPositions.Count; i++)
				{
					if (objectPositions[i].x < minX)
					{
						minX = objectPositions[i].x;
					}
					if (objectPositions[i].z < minZ)
					{
						minZ = objectPositions[i].z;
					}
					if (objectPositions[i].x > maxX)
					{
						maxX = objectPositions[i].x;
					}
					if (objectPositions[i].z > maxZ)
					{
						maxZ = objectPositions[i].z;
					}
				}
				// The center is the middle of the bounding box in x and z; y keeps the starting
				// value.
				currentAreaCenter.x = (minX + maxX) / 2;
				currentAreaCenter.z = (minZ + maxZ) / 2;

				// Calculate new target size.
				float currentSizeX = maxX - minX;
				float currentSizeZ = maxZ - minZ;
				float c = currentSizeX >= currentSizeZ ? currentSizeX : currentSizeZ;
				// Reach shrinks as the box widens: with radius 5 and an 8 wide box it is 5 + (10 -
				// 8) / 2 = 6; at 10 wide it equals the radius.
				targetSize = areaRadius + (2 * areaRadius - c) / 2;
			}
		}

		// The starting object is counted only if it passes the checks itself.
		return objectPositions.Count - 1;
	}

	/// <summary>
	/// Tests a search area for objects instead of searching. Doesnt change search area.
	/// </summary>
	/// <param name="currentAreaCenter">Center of the tested area.</param>
	/// <param name="objects">Objects to search among.</param>
	/// <param name="areaOwner">Area among whose player the search is performed.</param>
	/// <returns>Total number of objects in area.</returns>
	private int TestAreaForObjects(Vector3 currentAreaCenter, List<ObvoNexGameObject> objects, Player areaOwner)
	{
		int count = 0;
		foreach (ObvoNexGameObject obj in objects)
		{
			if (CheckIfDistanceIsSuitable(obj, currentAreaCenter, areaRadius) && CheckIfTypeIsSuitable(obj) && CheckIfHealthIsSuitable(obj) && CheckIfObjectIsSuitable(obj, areaOwner))
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Sets target field to relevant value.
	/// </summary>
	private void EndSearch()
	{
		AITarget newTarget = null;

		// A count of 0 still yields a target when the minimum is 0 or less.
		if (optimalObjectsCount >= minimumUnitsInArea)
		{
			newTarget = new AITarget(optimalAreaCenter);
		}

		target = newTarget;
	}

	/// <summary>
	/// Returns whether a certain object fits health criteria.
	/// </summary>
	/// <param name="obj">Object to test.</param>
	/// <returns>True if object fits criteria.</returns>
	private bool CheckIfHealthIsSuitable(ObvoNexGameObject obj)
	{
		if (!useHealth)
		{
			return true;
		}
		float objectHealth = healthIsRelative ? obj.RelativeHealth : obj.Health;
		// Below mode includes the threshold; above mode excludes it.
		return healthIsBelowThreshold ? objectHealth <= healthThreshold : objectHealth > healthThreshold;
	}

	/// <summary>
	/// Returns whether a certain object fits out of bounds criteria.
	/// </summary>
	/// <param name="obj">Object to test.</param>
	/// <returns>True if object fits criteria.</returns>
	private bool CheckIfDistanceIsSuitable(ObvoNexGameObject obj, Vector3 anchor, float maximalDistance)
	{
		Vector3 d = obj.GetSimulationPosition();
		// Distance is measured in x and z only; height is ignored.
		return MathUtils.IsPointInCircle(d.x, d.z, anchor.x, anchor.z, maximalDistance);
	}

	/// <summary>
	/// Returns whether a certain object fits type name criteria.
	/// </summary>
	/// <param name="obj">Object to test.</param>
	/// <returns>True if object fits criteria.</returns>
	private bool CheckIfTypeIsSuitable(ObvoNexGameObject obj)
	{
		if (typeNamesToCheck == null || typeNamesToCheck.Length == 0)
		{
			return true;
		}
		// Compares the runtime class name of the object, not its GameObject name.
		return Array.IndexOf(typeNamesToCheck, obj.GetType().Name) >= 0;
	}

	/// <summary>
	/// Returns whether a certain object is capable of being targeted.
	/// </summary>
	/// <param name="obj">Object to test.</param>
	/// <param name="visibilityChecker">Player who sees visible part of map.</param>
	/// <returns>True if object fits criteria.</returns>
	private bool CheckIfObjectIsSuitable(ObvoNexGameObject obj, Player visibilityChecker)
	{
		// Own objects need only be alive; layer and fog are checked only for enemy searches.
		if (obj.IsAlive() && selectAmongOwnObjects)
		{
			return true;
		}
		return obj.IsAlive() && obj.battleLayer == battleLayer && !visibilityChecker.IsGameObjectUnderFog(obj);
	}
}
