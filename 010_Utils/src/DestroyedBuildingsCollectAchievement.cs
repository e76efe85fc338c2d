/*
 * Counts buildings destroyed on the side of opponents, summed over all battles with no reset. Init
 * subscribes battle begin and end handlers while the achievement is incomplete. Battle begin
 * attaches OnBuildingDeath to the death observer of each player who is neither the freedom player
 * nor an ally of the local player. Battle end detaches it from the same filtered set.
 */
using UnityEngine;

public class DestroyedBuildingsCollectAchievement : BaseCollectAchievement
{
    [SerializeField]
    private BuildingType buildingTypeToCollect;
    [SerializeField]
    private bool anyBuilding;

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
                // When anyBuilding is set, four building types count. Any other type falls through
                // to an exact match with buildingTypeToCollect, so that configured type still
                // counts too.
                if (anyBuilding &&
                    (build.buildType == BuildingType.ControlPoint ||
                     build.buildType == BuildingType.HeavyEngineryBase ||
                     build.buildType == BuildingType.LightEngineryBase ||
                     build.buildType == BuildingType.Turret))
                {
                    ++currentAmount;
                }
                else if (build.buildType == buildingTypeToCollect)
                {
                    ++currentAmount;
                }
            }

            // This check runs on every death event, including deaths of objects that are not
            // buildings.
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
            var players = control.GetPlayers();

            foreach (Player player in players)
            {
                // The handler goes only on opposing, non-freedom players, so the local side's own
                // losses are not counted.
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
        PlayersController control = BattleControllers.GetPlayersController();

        if (control != null)
        {
            var players = control.GetPlayers();

            foreach (Player player in players)
            {
                // This filter matches the one used at battle begin so that the same observers are
                // detached.
                if (!player.IsFreedomPlayer() &&
                    !control.AreAllies(control.GetLocalPlayer().GetId(), player.GetId()))
                {
                    player.SgoDeathObserver.UnSubscribe(OnBuildingDeath);
                }
            }
        }
    }
}
