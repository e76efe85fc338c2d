/*
 * Counts cards the local player applies during battles, filtered by mode, and the count
 * accumulates over battles. Battle begin subscribes OnCardApplied to the local player's card-apply
 * observer, and battle end unsubscribes it. Each matching card use adds one, and the achievement
 * completes at amountToCollect.
 */
using UnityEngine;

public class UseCardsCollectAchievement : BaseCollectAchievement
{
    [SerializeField]
    private int cardPhase;
    [SerializeField]
    private CardDescription.Rarity cardRarity;
    [SerializeField]
    private string cardID;
    [SerializeField]
    private CardCountMod mode;

	/// <summary>
	/// Chooses which applied cards count: one phase, one rarity, one exact ID, or every card.
	/// </summary>
	private enum CardCountMod
	{
		ByPhase,
		ByRarity,
		ByID,
		TotalCards
	}

    public override void Init(AchievementManager mngr)
    {
        base.Init(mngr);

        if (!isComplete)
        {
            mngr.Subscribe(AchievementManager.AchievementEvent.AchBattleBegin, onBattleBegin);
            mngr.Subscribe(AchievementManager.AchievementEvent.AchBattleEnd, onBattleEnd);
        }
    }

    void OnCardApplied(string cID)
    {
        if (!isComplete)
        {
            HCPlayerProfileCards cards = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCards>();
            // If the profile component is missing, no card use is counted, although the completion
            // check still runs.
            if (cards != null)
            {
                // TotalCards counts every application and ByID compares the ID string. ByPhase and
                // ByRarity look up the card description, and an unknown ID adds nothing.
                switch(mode)
                {
                    case CardCountMod.ByID:
                        {
                            if (cardID == cID)
                            {
                                ++currentAmount;
                            }
                        }
                        break;
                    case CardCountMod.TotalCards:
                        {
                            ++currentAmount;
                        }
                        break;
                    case CardCountMod.ByPhase:
                        {
                            CardDescription card = CardDescriptionsController.GetCardDescriptionById(cID);

                            if (card != null && card.phase == cardPhase)
                            {
                                ++currentAmount;
                            }
                        }
                        break;
                    case CardCountMod.ByRarity:
                        {
							CardDescription card = CardDescriptionsController.GetCardDescriptionById(cID);

							if (card != null && card.rarity == cardRarity)
                            {
                                ++currentAmount;
                            }
                        }

                        break;
                }
            }

            // Applying the same card repeatedly counts every time, since each application adds
            // one.
            if (currentAmount >= amountToCollect)
            {
                isComplete = true;
                OnComplete();
            }
        }
    }

    void onBattleBegin(AchievementManager.AchievementEvent e, object[] p)
    {
        PlayersController control = BattleControllers.GetPlayersController();

        if (control != null)
        {
            // Only the local player's card uses are observed, so opponents' cards never add
            // progress.
            Player player = control.GetLocalPlayer();
            if (player != null)
            {
                player.ApplyCardObserver.Subscribe(OnCardApplied);
            }
        }
    }

    void onBattleEnd(AchievementManager.AchievementEvent e, object[] p)
    {
        PlayersController control = BattleControllers.GetPlayersController();

        if (control != null)
        {
            Player player = control.GetLocalPlayer();
            if (player != null)
            {
                player.ApplyCardObserver.UnSubscribe(OnCardApplied);
            }
        }
    }
}
