using UnityEngine;

/// <summary>
/// Class designed for selection of an area around a particular object to apply a card for.
/// </summary>
public class AITargetSelectorAreaAroundFixedObject : AITargetSelectorAreaBase
{
	/// <summary>
	/// Rule: if target object is dead and allowDeadTarget is true, then perform search as if target is alive.
	/// Default value: false.
	/// </summary>
	[SerializeField]
	protected bool allowDeadTarget = false;

	/// <summary>
	/// Rule: if target object is under fog and allowTargetUnderFogOfWar is true, then perform search as if target is visible. Set it to true to increase AI cheating lvl.
	/// Default value: false.
	/// </summary>
	[SerializeField]
	protected bool allowTargetUnderFogOfWar = false;

	/// <summary>
	/// Object whose location will be used as a searh center.
	/// </summary>
	[SerializeField]
	private WeakObjectMarkerLink objectToTargetMarkerLink;

	/// <summary>
	/// Object reference.
	/// </summary>
	private ObvoNexGameObject objectToTarget;

	protected override void Start()
	{
		base.Start();
		objectToTarget = objectToTargetMarkerLink.LinkedMarker.GetComponent<ObvoNexGameObject>();
	}

	protected override void SearchForTarget()
	{
		AITarget newTarget = null;

		// Fog is judged from the AI host player's view.
		Player player = BattleControllers.GetPlayersController().GetPlayerById(AIManager.Instance.HostPlayerId);

		if (objectToTarget != null)
		{
			// Each allow flag skips its own check independently.
			if (objectToTarget.IsAlive() || allowDeadTarget)
			{
				if (!player.IsGameObjectUnderFog(objectToTarget) || allowTargetUnderFogOfWar)
				{
					// Uses the position at search time; the target does not follow the object
					// afterwards.
					newTarget = new AITarget(objectToTarget.GetSimulationPosition());
				}
			}
		}

		target = newTarget;
	}
}
