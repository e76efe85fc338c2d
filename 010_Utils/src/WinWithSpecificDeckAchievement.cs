/*
 * Completes the achievement on a battle win when the player's profile deck meets a configured
 * condition. The deck comes from the profile cards component at the moment of the win. In
 * ByCardIds mode the deck must hold exactly the listed ids, duplicates included, in any order. In
 * ByCardTypes mode every card that has a description must be of the target type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WinWithSpecificDeckAchievement : BaseAchievement
{
    private enum DeckCheckMode
    {
        ByCardIds,
        ByCardTypes
    }
    [SerializeField]
    private DeckCheckMode mode;
    [SerializeField]
    private List<string> deck;
    [SerializeField]
    private CardDescription.Type targetType;
    /// <summary>
    /// Recomputed from scratch on each win in ByCardTypes mode.
    /// </summary>
    private bool sucsess = true;
    public override void Init(AchievementManager mngr)
    {
        base.Init(mngr);
        if(!isComplete)
        {
            mngr.Subscribe( AchievementManager.AchievementEvent.AchBattleWin, onEvent);
        }
    }
    public override void onEvent(AchievementManager.AchievementEvent e, object[] p)
    {
        if(!isComplete)
        {
            HCPlayerProfileCards profilecomponenet = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCards>();
            if (profilecomponenet != null)
            {
                // This local deck is the player's current deck, and this.deck is the configured
                // list.
                List<string> deck = profilecomponenet.GetPlayerDeck();
                switch (mode)
                {
                    case DeckCheckMode.ByCardIds:
                        // Both lists are sorted in place so that order does not matter: {b,a,a}
                        // and {a,b,a} both become {a,a,b} and match, while {a,b} does not match
                        // {a,a,b}.
                        deck.Sort();
                        this.deck.Sort();
                        if (this.deck.SequenceEqual(deck))
                        {
                            isComplete = true;
                            OnComplete();
                        }
                        break;
                    case DeckCheckMode.ByCardTypes:
                        sucsess = true;
                        
                        foreach (string cardId in deck)
                        {
                            CardDescription targetCard = CardDescriptionsController.GetCardDescriptionById(cardId);
                            
                            // Ids without a description are skipped, so an empty deck, or one with
                            // only unknown ids, passes.
                            if (targetCard != null)
                            {
                                if(targetCard.cardType != targetType)
                                {
                                    sucsess = false;
                                    // One card of the wrong type fails the check, so the loop
                                    // stops there.
                                    break;
                                }
                            }
                        }

                        if(sucsess)
                        {
                            isComplete = true;
                            OnComplete();
                        }
                        break;
                }
            }
        }
    }
}
