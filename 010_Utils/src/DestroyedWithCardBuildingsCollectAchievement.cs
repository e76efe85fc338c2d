/*
 * Counts buildings destroyed by a card that matches the configured criteria. The count lives
 * within a single battle, because currentAmount is zeroed at battle begin and at battle end while
 * the achievement is incomplete. Battle begin attaches OnBuildingDeath to opposing, non-freedom
 * players' death observers, and battle end detaches it. For each destroyed building, the card
 * recorded in KilledCardID is tested by ID, phase, rarity or type, and the building type is then
 * checked as well.
 */
using UnityEngine;

public class DestroyedWithCardBuildingsCollectAchievement : BaseCollectAchievement
{
    [SerializeField]
    private BuildingType buildingTypeToCollect;
    [SerializeField]
    private bool anyBuilding;

    /// <summary>
    /// Only the card field selected by mode is compared against the killing card.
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
    /// Chooses the card property that a kill must match: phase, rarity, exact ID, or card type.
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

    void OnBuildingDeath(Player player, ObvoNexGameObject sgo)
    {
        if (!isComplete)
        {
            BuildingObject build = sgo as BuildingObject;
            if (build != null)
            {
                // A null killerID means no card was recorded for this destruction, so nothing is
                // counted. The completion check below still runs.
                string killerID = build.KilledCardID;

                if (killerID != null)
                {
                    // The profile component acts only as a gate here. If it is null, checkCard
                    // stays false and the kill is not counted, although its contents are never
                    // read.
                    HCPlayerProfileCards cards = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCards>();
                    bool checkCard = false;

                    if (cards != null)
                    {
                        // ByID compares the strings directly without a lookup. The other modes
                        // need a card description, and a missing one leaves checkCard false.
                        switch (mode)
                        {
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
                    
                    // The building filter is the same as in the plain destroyed-buildings count,
                    // but both branches also require a matching card. With anyBuilding set, four
                    // types count, and otherwise only buildingTypeToCollect counts.
                    if (checkCard && anyBuilding &&
                        (build.buildType == BuildingType.ControlPoint ||
                         build.buildType == BuildingType.HeavyEngineryBase ||
                         build.buildType == BuildingType.LightEngineryBase ||
                         build.buildType == BuildingType.Turret))
                    {
                        ++currentAmount;
                    }
                    else if (checkCard && build.buildType == buildingTypeToCollect)
                    {
                        ++currentAmount;
                    }
                }

                // The target must be reached during one battle. For example, with amountToCollect
                // 3, two qualifying kills followed by the end of the battle drop progress back to
                // 0.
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
        if (!isComplete)
        {
            // Progress from a previous, unfinished battle is discarded before a new battle starts.
            currentAmount = 0;
        }

        PlayersController control = BattleControllers.GetPlayersController();

        if (control != null)
        {
            var players = control.GetPlayers();

            foreach (Player player in players)
            {
                if (!player.IsFreedomPlayer() &&
                    !control.AreAllies(control.GetLocalPlayer().GetId(), player.GetId()))
                {
                    player.SgoDeathObserver.Subscribe(OnBuildingDeath);
                }
            }
        }
    }

    void onBattleEnd(AchievementManager.AchievementEvent e, object[] p)
    {
        if (!isComplete)
        {
            // Progress is zeroed here too, so partial progress is never carried out of a battle.
            currentAmount = 0;
        }

        PlayersController control = BattleControllers.GetPlayersController();

        if (control != null)
        {
            var players = control.GetPlayers();

            foreach (Player player in players)
            {
                if (!player.IsFreedomPlayer() &&
                    !control.AreAllies(control.GetLocalPlayer().GetId(), player.GetId()))
                {
                    player.SgoDeathObserver.UnSubscribe(OnBuildingDeath);
                }
            }
        }
    }
}
