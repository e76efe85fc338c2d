/*
 * Tutorial action that replaces the saved deck with exactly the configured card ids, in order. The
 * filtered deck list is emptied, refilled from cardIds, then passed to SavePlayerDeck.
 */
using UnityEngine;
using System.Collections.Generic;

public class TActionAddCardsToDeck : TutorialActionBase 
{

	[SerializeField]
	HCString[] cardIds;
	public override void Execute()
	{
		HCPlayerProfileCards cardsComponent = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCards>();
		List<string> deck = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCards>().GetFilteredDeck();
		deck.Clear();
		foreach(HCString id in cardIds)
		{
			deck.Add(id.internalString);
		}
		HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCards>().SavePlayerDeck(deck);		
	}
}
