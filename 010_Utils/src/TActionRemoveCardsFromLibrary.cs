/*
 * Tutorial action that removes cards from the player's card library.
 */
using UnityEngine;

public class TActionRemoveCardsFromLibrary : TutorialActionBase
{
	[SerializeField] private HCString[] cardIds;

	public override void Execute ()
	{
		HCPlayerProfileCards cardsProfile = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCards>();
		// Each listed id removes one copy, so an id listed twice removes two copies.
		foreach(HCString cardId in cardIds)
		{
			cardsProfile.RemoveCard(cardId.internalString, 1);
		}
	}
}
