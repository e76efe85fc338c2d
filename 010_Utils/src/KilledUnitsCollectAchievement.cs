/*
 * Counts unit deaths summed over all battles, with no reset between them. With friendlyUnits set,
 * it watches only the local player's own units. Otherwise it watches each non-freedom player who
 * is not allied with the local player. Battle begin subscribes OnUnitDeath to the chosen death
 * observers, and battle end unsubscribes from the same choice.
 */
using UnityEngine;

public class KilledUnitsCollectAchievement : BaseCollectAchievement
{
    [SerializeField]
    private UnitType unitTypeToCollect;
    [SerializeField]
    private bool anyUnit;
    [SerializeField]
    private bool friendlyUnits;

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
                // With anyUnit set, six unit types count. Any other type falls through to an exact
                // match with unitTypeToCollect, so the configured type still counts.
                if (anyUnit &&
                    (unit.UnitType ==    UnitType.Artillery ||
                     unit.UnitType ==    UnitType.Atanka ||
                     unit.UnitType ==    UnitType.BuggyAa ||
                     unit.UnitType ==    UnitType.ExtraTank ||
                     unit.UnitType ==    UnitType.HeavyTank ||
                     unit.UnitType ==    UnitType.MissileLauncher))
                {
                    ++currentAmount;
                }
                else if (unit.UnitType == unitTypeToCollect)
                {
                    ++currentAmount;
                }
            }

            // This check runs on every death event, whether or not the object was a unit.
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
            // friendlyUnits decides whose death observers are used. Battle end reads the same flag
            // so that it detaches from the same players.
            if (friendlyUnits)
            {
                Player player = control.GetLocalPlayer();
                if (player != null)
                {
                    player.SgoDeathObserver.Subscribe(OnUnitDeath);
                }
            }
            else
            {
                var players = control.GetPlayers();

                foreach (Player player in players)
                {
                    // Freedom players and allies of the local player are skipped, so only opposing
                    // units are counted.
                    if (!player.IsFreedomPlayer() &&
                        !control.AreAllies(control.GetLocalPlayer().GetId(), player.GetId()))
                    {
                        player.SgoDeathObserver.Subscribe(OnUnitDeath);
                    }
                }
            }
        }
    }

    void onBattleEnd(AchievementManager.AchievementEvent e, object[] p)
    {
        PlayersController control = BattleControllers.GetPlayersController();

        if (control != null)
        {
            // This branch must match the one used at battle begin, or the handler would stay
            // attached to some observers.
            if (friendlyUnits)
            {
                Player player = control.GetLocalPlayer();
                if (player != null)
                {
                    player.SgoDeathObserver.UnSubscribe(OnUnitDeath);
                }
            }
            else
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
}
