using UnityEngine;

public class AITargetSelectorAreaAroundFixedPoint : AITargetSelectorAreaBase
{
	/// <summary>
	/// Rule: if target point is under fog and allowTargetUnderFogOfWar is true, then perform search as if target is visible. Set it to true to increase AI cheating lvl.
	/// Default value: false.
	/// </summary>
	[SerializeField]
	protected bool allowTargetUnderFogOfWar = false;

	/// <summary>
	/// Point whose location will be used as a searh center.
	/// </summary>
	[SerializeField]
	private Vector3 pointToTarget;

	protected override void SearchForTarget()
	{
		AITarget newTarget = null;

		Player player = BattleControllers.GetPlayersController().GetPlayerById(AIManager.Instance.HostPlayerId);

		// A fixed point becomes a target only while the AI host player can see it, unless the flag
		// allows fog.
		if (!player.IsPointUnderFog(pointToTarget) || allowTargetUnderFogOfWar)
		{
			newTarget = new AITarget(pointToTarget);
		}

		target = newTarget;
	}
}
