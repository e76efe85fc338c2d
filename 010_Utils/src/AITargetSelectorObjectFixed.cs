/*
 * Targets one fixed object, resolved in Start from a marker link. Each search sets the inherited
 * target to that object only while it exists, is alive or dead targets are allowed, and is not
 * under fog for the AI host player.
 */
using UnityEngine;

public class AITargetSelectorObjectFixed : AITargetSelectorObjectBase
{
	[SerializeField] private WeakObjectMarkerLink objectToTargetMarkerLink;
	private ObvoNexGameObject objectToTarget;
	
	protected override void Start()
	{
		base.Start();
		
		objectToTarget = objectToTargetMarkerLink.LinkedMarker.GetComponent<ObvoNexGameObject>();
	}
	
	protected override void SearchForTarget()
	{
		AITarget newTarget = null;
		
		Player aiPlayer = BattleControllers.GetPlayersController().GetPlayerById(AIManager.Instance.HostPlayerId);
		if (objectToTarget != null)
		{
			if (objectToTarget.IsAlive() || allowDeadTargets)
			{
				if (!aiPlayer.IsGameObjectUnderFog(objectToTarget))
				{
					newTarget = new AITarget(objectToTarget);
				}
			}
		}
		
		// Clears the target whenever any of the conditions fails.
		target = newTarget;
	}
}
