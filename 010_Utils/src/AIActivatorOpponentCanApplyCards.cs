using UnityEngine;

/// <summary>
/// Class designed to check whether a local player is able to apply cards.
/// </summary>
public class AIActivatorOpponentCanApplyCards : AICardActivatorBase
{
	protected override bool CheckCondition()
	{
		return BattleControllers.GetPlayersController().GetLocalPlayer().CanApplyCards();
	}
}
