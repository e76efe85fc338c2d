/*
 * Picks one game object as the AI target on each search. It takes the objects owned by either the
 * AI host player or the local player and filters them by type name, health, distance to an anchor,
 * aliveness, battle layer and fog. It then keeps either the first match or the best match for the
 * chosen optimization mode. The health and distance checks store the value they measure in fields
 * that CheckIterationStatus reads next, so for each object the filters must run before the ranking
 * step. When the search ends, the chosen object, or null, is written to the inherited target.
 */
using UnityEngine;
using System;

public class AITargetSelectorObjectAuto : AITargetSelectorObjectBase
{
	/// <summary>
	/// Chooses which measured value ranks suitable objects; None stops at the first match, and the
	/// other modes compare |value - threshold| across all matches, but fall back to the first match
	/// when their health or distance check is switched off.
	/// </summary>
	enum OptimizationType
	{
		None, // Just take first suitable
		Health_NearestToThreshold,
		Health_FarthestFromThreshold,
		Distance_NearestToThreshold,
		Distance_FarthestFromThreshold
	}
	
	[SerializeField] private bool useHealth;
	[SerializeField] private float healthThreshold;
	/// <summary>
	/// When true, RelativeHealth is compared with the threshold instead of absolute Health.
	/// </summary>
	[SerializeField] private bool healthIsRelative;
	/// <summary>
	/// When true, an object passes with health at or below the threshold; when false, only with
	/// health strictly above it.
	/// </summary>
	[SerializeField] private bool healthIsBelowThreshold = true;
	
	[SerializeField] private bool useDistance;
	[SerializeField] private float distanceThreshold;
	/// <summary>
	/// When true, distance must be strictly below the threshold; when false, strictly above it; a
	/// distance exactly equal to the threshold never passes.
	/// </summary>
	[SerializeField] private bool distanceIsBelowThreshold = true;
	/// <summary>
	/// Optional anchor object, resolved in Start; without it, distances are measured from the fixed
	/// point distanceAnchor.
	/// </summary>
	[SerializeField] private WeakObjectMarkerLink distanceAnchorObjectMarkerLink;
	private ObvoNexGameObject distanceAnchorObject;
	[SerializeField] private Vector3 distanceAnchor;
	
	[SerializeField] private Attributes.BattleLayer battleLayer = Attributes.BattleLayer.Land;
	[SerializeField] public bool allowUnitsSelection;
	[SerializeField] public bool allowBuildingsSelection;
	/// <summary>
	/// Accepted runtime class names; null or empty accepts every type.
	/// </summary>
	[HideInInspector] public string[] typeNamesToCheck;
	/// <summary>
	/// When true, the AI player's own objects are searched and the layer and fog checks are
	/// skipped; when false, the local player's objects are searched.
	/// </summary>
	[SerializeField] private bool selectAmongOwnObjects;
	
	[SerializeField] private OptimizationType optimizationType;
	
	protected override void Start()
	{
		base.Start();
		
		if (distanceAnchorObjectMarkerLink != null && distanceAnchorObjectMarkerLink.LinkedMarker != null)
		{
			distanceAnchorObject = distanceAnchorObjectMarkerLink.LinkedMarker.GetComponent<ObvoNexGameObject>();
		}
	}
	
	protected override void SearchForTarget()
	{
		StartSearch();
		DoSearchIterations();
		EndSearch();
	}
	
	/// <summary>
	/// Values written per object by the health and distance checks and read by
	/// CheckIterationStatus; the optimal values hold the best |value - threshold| found so far.
	/// </summary>
	private float healthValue;
	private float healthOptimalValue;
	
	private float distanceValue;
	private float distanceOptimalValue;
	
	private ObvoNexGameObject optimalObject;
	private ObvoNexGameObject lastSuitableObject;
	
	private void StartSearch()
	{
		// Clearing both makes an empty or fully filtered search end with a null target; the
		// optimal values need no reset because a null optimalObject forces the first match to be
		// taken.
		lastSuitableObject = optimalObject = null;
	}
	
	private void DoSearchIterations()
	{
		Player aiPlayer = BattleControllers.GetPlayersController().GetPlayerById(AIManager.Instance.HostPlayerId);
		// Only the list of objects depends on selectAmongOwnObjects; the fog check further down is
		// always made for the AI player.
		Player visibilityChecker = selectAmongOwnObjects ? aiPlayer : BattleControllers.GetPlayersController().GetLocalPlayer();
		var objectsToCheck = visibilityChecker.GetOwnObjectsOnMap(allowUnitsSelection, allowBuildingsSelection);
		foreach (var objectToCheck in objectsToCheck)
		{
			// Check if type is suitable
			if (!CheckIfTypeIsSuitable(objectToCheck))
				continue;
					
			// Check is health is suitable
			if (!CheckIfHealthIsSuitable(objectToCheck))
				continue;
		
			// Check if distance is suitable
			if (!CheckIfDistanceIsSuitable(objectToCheck))
				continue;
					
			// Check if this object is ok at all
			if (!CheckIfObjectIsSuitable(objectToCheck, aiPlayer))
				continue;
			
			// The object passed all four filters, so it is ranked now; the loop breaks when the
			// mode wants only the first match.
			lastSuitableObject = objectToCheck;
			if (!CheckIterationStatus())
				break;
		}
	}
	
	/// <summary>
	/// Ranks lastSuitableObject and returns false to stop the scan. Example for
	/// Health_NearestToThreshold with threshold 50 and below-threshold mode: healths 30, 45 and 10
	/// give differences 20, 5 and 40, so the object at 45 ends as optimal. Ties keep the earlier
	/// object because the comparisons are strict.
	/// </summary>
	private bool CheckIterationStatus()
	{
		bool shouldContinueIterations = true;
		switch (optimizationType)
		{
			case OptimizationType.None:
			{
				optimalObject = lastSuitableObject;
				shouldContinueIterations = false;
				break;
			}
			case OptimizationType.Health_NearestToThreshold:
			{
				// Without useHealth no health value was measured, so this mode takes the first
				// match and stops.
				if (useHealth)
				{
					if (optimalObject == null || Mathf.Abs(healthValue - healthThreshold) < healthOptimalValue)
					{
						optimalObject = lastSuitableObject;
						healthOptimalValue = Mathf.Abs(healthValue - healthThreshold);
					}
				}
				else
				{
					optimalObject = lastSuitableObject;
					shouldContinueIterations = false;
				}
				
				break;
			}
			case OptimizationType.Health_FarthestFromThreshold:
			{
				if (useHealth)
				{
					if (optimalObject == null || Mathf.Abs(healthValue - healthThreshold) > healthOptimalValue)
					{
						optimalObject = lastSuitableObject;
						healthOptimalValue = Mathf.Abs(healthValue - healthThreshold);
					}
				}
				else
				{
					optimalObject = lastSuitableObject;
					shouldContinueIterations = false;
				}
				
				break;
			}
			case OptimizationType.Distance_NearestToThreshold:
			{
				// Without useDistance no distance value was measured, so this mode takes the first
				// match and stops.
				if (useDistance)
				{
					if (optimalObject == null || Mathf.Abs(distanceValue - distanceThreshold) < distanceOptimalValue)
					{
						optimalObject = lastSuitableObject;
						distanceOptimalValue = Mathf.Abs(distanceValue - distanceThreshold);
					}
				}
				else
				{
					optimalObject = lastSuitableObject;
					shouldContinueIterations = false;
				}
				
				break;
			}
			case OptimizationType.Distance_FarthestFromThreshold:
			{
				if (useDistance)
				{
					if (optimalObject == null || Mathf.Abs(distanceValue - distanceThreshold) > distanceOptimalValue)
					{
						optimalObject = lastSuitableObject;
						distanceOptimalValue = Mathf.Abs(distanceValue - distanceThreshold);
					}
				}
				else
				{
					optimalObject = lastSuitableObject;
					shouldContinueIterations = false;
				}
				
				break;
			}
		}
		
		return shouldContinueIterations;
	}
	
	private void EndSearch()
	{		
		AITarget newTarget = null;
		if (optimalObject != null)
		{
			newTarget = new AITarget(optimalObject);
		}
		
		// Overwrites the inherited target, which clears it when nothing matched.
		target = newTarget;
	}
	
	private bool CheckIfHealthIsSuitable(ObvoNexGameObject obj)
	{
		if (!useHealth)
			return true;
		
		healthValue = healthIsRelative ? obj.RelativeHealth : obj.Health;
		// Example with healthIsRelative and threshold 0.3: a RelativeHealth of exactly 0.3 passes
		// in below mode but fails in above mode.
		return healthIsBelowThreshold ? healthValue <= healthThreshold : healthValue > healthThreshold;
	}
	
	private bool CheckIfDistanceIsSuitable(ObvoNexGameObject obj)
	{
		if (!useDistance)
			return true;
		
		// Distance is taken in the plane with MathUtils.DistanceInPlane, from the anchor object's
		// simulation position when it exists and from the fixed distanceAnchor otherwise.
		distanceValue = distanceAnchorObject == null ? 
			MathUtils.DistanceInPlane(distanceAnchor, obj.GetSimulationPosition()) :
			MathUtils.DistanceInPlane(distanceAnchorObject.GetSimulationPosition(), obj.GetSimulationPosition());
		return distanceIsBelowThreshold ? distanceValue < distanceThreshold : distanceValue > distanceThreshold;
	}
	
	private bool CheckIfTypeIsSuitable(ObvoNexGameObject obj)
	{
		if (typeNamesToCheck == null || typeNamesToCheck.Length == 0)
			return true;
		
		// Matches the exact runtime class name, case-sensitively, so a subclass fails even when
		// its base class is listed.
		return (Array.IndexOf(typeNamesToCheck, obj.GetType().Name) >= 0);
	}
	
	private bool CheckIfObjectIsSuitable(ObvoNexGameObject obj, Player visibilityChecker)
	{
		// Own objects only need to be alive, or dead targets must be allowed; other players'
		// objects must also be on this selector's battle layer and not under fog for the passed
		// player.
		if (obj.IsAlive() || allowDeadTargets)
		{
			if (selectAmongOwnObjects)
				return true;
		}
		
		return (obj.IsAlive() || allowDeadTargets) && obj.battleLayer == battleLayer && !visibilityChecker.IsGameObjectUnderFog(obj);
	}

}
