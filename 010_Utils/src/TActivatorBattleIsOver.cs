/*
 * Tutorial condition that is true once the battle controllers report the game is over.
 */
using UnityEngine;

public class TActivatorBattleIsOver : TutorialActivatorBase
{
	protected override bool CheckCondition()
	{
		return BattleControllers.IsGameOver();
	}
}
