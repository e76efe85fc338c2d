/*
 * Tutorial condition that is true once the given player's applied cards contain the configured
 * card id.
 */
using UnityEngine;

public class TActivatorCardIsApplied : TutorialActivatorBase
{
	[SerializeField] private int playerIndex;
	[SerializeField] private HCString cardId;

	protected override bool CheckCondition ()
	{
		Player player = BattleControllers.GetPlayersController().GetPlayerById(playerIndex);
		return player.GetAppliedCards().Contains(cardId.internalString);
	}
}
