/*
 * Tracks how many cards the player's profile library holds, counted by the configured mode, and
 * completes once that count reaches amountToCollect. Init hooks onEvent to the card-added event
 * only while the achievement is incomplete. Each event recounts from the profile's card component
 * instead of adding one, and currentAmount only rises to a higher recount. Completion sets
 * isComplete before calling OnComplete.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

public class CardsInLibraryCollectAchievement : BaseCollectAchievement
{
	/// <summary>
	/// Selects which library cards are summed: cards of one phase, one rarity, one card ID, or
	/// every card.
	/// </summary>
	private enum CardCountMod
		{
			ByPhase,
			ByRarity,
			ByID,
			TotalCards
		}

	/// <summary>
	/// Only the field that matches mode is read during a recount; the others are ignored.
	/// </summary>
	[SerializeField]
	private int cardPhase;
	[SerializeField]
	private CardDescription.Rarity cardRarity;
	[SerializeField]
	private string cardID;		
	[SerializeField]
	private CardCountMod mode;	
	
    public override void Init(AchievementManager mngr)
    {
        base.Init(mngr);

        // An achievement that is already complete never subscribes, so it receives no card events
        // at all.
        if (!isComplete)
        {
            mngr.Subscribe(AchievementManager.AchievementEvent.AchCardAdded, onEvent);
        }
    }

    public override void onEvent(AchievementManager.AchievementEvent e, object[] p)
    {
        if (!isComplete)
        {
            HCPlayerProfileCards cards = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCards>();
            if (cards != null)
            {
				int currentCards = 0;
				// Every case builds a fresh total from the profile. ByPhase and ByRarity look up
				// each library card's description, skip IDs with no description, and add that
				// card's count when it matches.
				switch(mode)
				{
					case CardCountMod.ByID:
						{
							currentCards = cards.GetCardCount(cardID);						
						}
						break;
					case CardCountMod.TotalCards:
						{
                            currentCards = cards.GetAllCardsCountInLibrary();
                        }
						break;
                    case CardCountMod.ByPhase:
                        {
                            List<string> filteredCards = cards.GetFilteredCardLibrary();

                            CardDescription card;

                            foreach (var cardId in filteredCards)
                            {
                                card = CardDescriptionsController.GetCardDescriptionById(cardId);

                                if (card != null && card.phase == cardPhase)
                                {
                                    currentCards += cards.GetCardCount(cardId);
                                }
                            }
                        }
                        break;
                    case CardCountMod.ByRarity:
                        {
                            List<string> filteredCards = cards.GetFilteredCardLibrary();

                            CardDescription card;

                            foreach (var cardId in filteredCards)
                            {
                                card = CardDescriptionsController.GetCardDescriptionById(cardId);

                                if (card != null && card.rarity == cardRarity)
                                {
                                    currentCards += cards.GetCardCount(cardId);
                                }
                            }
                        }
                        
                        break;
				}
				
				// Progress is a high-water mark. If currentAmount is 5 and cards leave the library
				// so the recount gives 3, progress stays at 5.
				if (currentCards > currentAmount)
				{
					currentAmount = currentCards;
				}
            }


            // This check runs even when the profile component is missing, so progress stored
            // earlier can still finish the achievement.
            if (currentAmount >= amountToCollect)
            {
                isComplete = true;
                OnComplete();
            }
        }
    }

	public override bool OnGui ()
	{
		return false;
	}
}
