/*
 * Tutorial condition that is true when the given player is in the chosen phase. The Inspector
 * limits the phase to 1 through 3.
 */
using UnityEngine;

public class TActivatorCurrentPhase : TutorialActivatorBase
{
	[SerializeField] private int playerIndex;
	[Range(1, 3)]
	[SerializeField] private int phase = 1;

	protected override bool CheckCondition ()
	{
		Player player = BattleControllers.GetPlayersController().GetPlayerById(playerIndex);
		return (player.Phase == phase);
	}

}
