/*
 * When ApplicationSettings.AllowObstaclesOnUnitsInPathfinding is set, turns on the unit's
 * NavMeshObstacle and NavMeshToRVOObstacleHelper, found in its children, at Attach and turns them
 * off at Detach; a missing component is skipped. Otherwise it behaves as a DoNothingMover.
 */
using UnityEngine;

public class NavMeshObstacleMover : DoNothingMover
{
	private NavMeshObstacle controlledObstacle;
	private NavMeshToRVOObstacleHelper controlledObstacleHelper;

	public NavMeshObstacleMover ()
	{
	}
	
	public override void Attach (GameObject targetObject)
	{
		base.Attach(targetObject);

		controlledObstacle = targetObject.GetComponentInChildren<NavMeshObstacle>();
		controlledObstacleHelper = targetObject.GetComponentInChildren<NavMeshToRVOObstacleHelper>();

		// The setting is read again at Detach, not remembered from Attach.
		if (ApplicationSettings.AllowObstaclesOnUnitsInPathfinding)
		{
			if (controlledObstacle != null)
			{
				controlledObstacle.enabled = true;
			}

			if (controlledObstacleHelper != null)
			{
				controlledObstacleHelper.isAttachedToMovableObject = true;
				controlledObstacleHelper.enabled = true;
			}
		}
	}
	
	public override void Detach()
	{
		if (ApplicationSettings.AllowObstaclesOnUnitsInPathfinding)
		{
			if (controlledObstacle != null)
			{
				controlledObstacle.enabled = false;
			}
			
			if (controlledObstacleHelper != null)
			{
				controlledObstacleHelper.enabled = false;
			}
		}
		
		base.Detach();
	}
}
