/*
 * Counts opposing units killed by a card that matches the configured criteria, summed over battles
 * with no reset. Battle begin attaches OnUnitDeath to each non-freedom player who is not allied
 * with the local player, and battle end detaches it. For each dead unit, the card recorded in
 * KilledCardID is tested by ID, phase, rarity or type, and then the unit type filter applies.
 */
using UnityEngine;

public class KilledWithCardUnitsCollectAchievement : BaseCollectAchievement
{
    [SerializeField]
    private UnitType unitTypeToCollect;
    [SerializeField]
    private bool anyUnit;

    /// <summary>
    /// Only the card field selected by mode is compared with the killing card.
    /// </summary>
    [SerializeField]
    private int cardPhase;
    [SerializeField]
    private CardDescription.Rarity cardRarity;
    [SerializeField]
    private string cardID;
    [SerializeField]
    private CardDescription.Type cardType;
    [SerializeField]
    private CardCountMod mode;

    /// <summary>
    /// Chooses which property of the killing card must match: phase, rarity, exact ID, or card
    /// type.
    /// </summary>
    private enum CardCountMod
    {
        ByPhase,
        ByRarity,
        ByID,
        ByType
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

    void OnUnitDeath(Player player, ObvoNexGameObject sgo)
    {
        if (!isComplete)
        {
            Unit unit = sgo as Unit;
            if (unit != null)
            {
                // A null killerID means the unit did not die to a card, so the kill is not
                // counted.
                string killerID = unit.KilledCardID;

                if (killerID != null)
                {
                    // The profile component only gates the check. If it is missing, checkCard
                    // stays false and no kill counts.
                    HCPlayerProfileCards cards = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCards>();
                    bool checkCard = false;

                    if (cards != null)
                    {
                        switch(mode)
                        {
                            // ByID compares IDs as strings. The other modes look up the card
                            // description, and an unknown ID fails the match.
                            case CardCountMod.ByID:
                                {
                                    if (cardID == killerID)
                                    {
                                        checkCard = true;
                                    }
                                }
                                break;
                            case CardCountMod.ByPhase:
                                {
                                    CardDescription card = CardDescriptionsController.GetCardDescriptionById(killerID);

                                    if (card != null && card.phase == cardPhase)
                                    {
                                        checkCard = true;
                                    }
                                }
                                break;
                            case CardCountMod.ByRarity:
                                {
                                    CardDescription card = CardDescriptionsController.GetCardDescriptionById(killerID);

                                    if (card != null && card.rarity == cardRarity)
                                    {
                                        checkCard = true;
                                    }
                                }
                                break;
                            case CardCountMod.ByType:
                                {
                                    CardDescription card = CardDescriptionsController.GetCardDescriptionById(killerID);

                                    if (card != null && card.cardType == cardType)
                                    {
                                        checkCard = true;
                                    }
                                }
                                break;
                        }
                    }
                    
                    // Both branches need a matching card. With anyUnit set, six unit types count,
                    // and otherwise only unitTypeToCollect counts.
                    if (checkCard && anyUnit &&
                        (unit.UnitType == UnitType.Artillery ||
                         unit.UnitType == UnitType.Atanka ||
                         unit.UnitType == UnitType.BuggyAa ||
                         unit.UnitType == UnitType.ExtraTank ||
                         unit.UnitType == UnitType.HeavyTank ||
                         unit.UnitType == UnitType.MissileLauncher))
                    {
                        ++currentAmount;
                    }
                    else if (checkCard && unit.UnitType == unitTypeToCollect)
                    {
                        ++currentAmount;
                    }
                }

                // Completion is checked for every unit death, including deaths that did not add
                // progress.
                if (currentAmount >= amountToCollect)
                {
                    isComplete = true;
                    OnComplete();
                }
            }
        }
    }

    void onBattleBegin(AchievementManager.AchievementEvent e, object[] p)
    {
        PlayersController control = BattleControllers.GetPlayersController();

        if (control != null)
        {
            var players = control.GetPlayers();

            foreach (Player player in players)
            {
                // Only opposing, non-freedom players are observed, so friendly losses never reach
                // OnUnitDeath.
                if (!player.IsFreedomPlayer() &&
                    !control.AreAllies(control.GetLocalPlayer().GetId(), player.GetId()))
                {
                    player.SgoDeathObserver.Subscribe(OnUnitDeath);
                }
            }
        }
    }

    void onBattleEnd(AchievementManager.AchievementEvent e, object[] p)
    {
        PlayersController control = BattleControllers.GetPlayersController();

        if (control != null)
        {
            var players = control.GetPlayers();

            foreach (Player player in players)
            {
                if (!player.IsFreedomPlayer() &&
                    !control.AreAllies(control.GetLocalPlayer().GetId(), player.GetId()))
                {
                    player.SgoDeathObserver.UnSubscribe(OnUnitDeath);
                }
            }
        }
    }
}
