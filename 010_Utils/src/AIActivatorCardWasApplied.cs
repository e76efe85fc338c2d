using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Activator class used to check if a certain card has been applied by a player for a AI card to be activated.
/// </summary>
public class AIActivatorCardWasApplied : AICardActivatorBase
{
	/// <summary>
	/// ID of the card to check.
	/// </summary>
	[SerializeField]
	private HCString cardIdToCheck;

	/// <summary>
	/// Type of the card ID to check.
	/// </summary>
	[SerializeField]
	private bool checkAmongOwnCards;

	protected override bool CheckCondition()
	{
		// Own cards are stored with the AI suffix, so it is appended to match the applied list.
		string cardId = checkAmongOwnCards ? cardIdToCheck.internalString + AIManager.cardIdSuffix : cardIdToCheck.internalString;

		PlayersController playersController = BattleControllers.GetPlayersController();
		Player player = checkAmongOwnCards ? playersController.GetPlayerById(AIManager.Instance.HostPlayerId) : playersController.GetLocalPlayer();

		List<string> appliedCards = player.GetAppliedCards();
		bool cardIsAmongCurrentCards = appliedCards.Contains(cardId);
		return cardIsAmongCurrentCards;
	}
}
