/*
 * Counts battle wins in which the local player lost no more than maxDeathesCount buildings of the
 * configured type. buildingsDestroyed is zeroed at battle begin and incremented by a death handler
 * on the local player. The win handler reads it and adds one win when the limit held. The
 * achievement completes once the number of qualifying wins reaches amountToCollect.
 */
using UnityEngine;

public class WinWithBuildingSurvivedAchievement : BaseCollectAchievement
{
    [SerializeField]
    private BuildingType buildingToSurvive;
    [SerializeField]
    private int maxDeathesCount;

    /// <summary>
    /// Holds per-battle losses of buildingToSurvive. It is reset only at battle begin, so a win
    /// event that arrives after battle end still sees that battle's count.
    /// </summary>
    private int buildingsDestroyed = 0;

    public override void Init(AchievementManager mngr)
    {
        base.Init(mngr);

        if (!isComplete)
        {
            mngr.Subscribe(AchievementManager.AchievementEvent.AchBattleWin, onEvent);
            mngr.Subscribe(AchievementManager.AchievementEvent.AchBattleBegin, onBattleBegin);
            mngr.Subscribe(AchievementManager.AchievementEvent.AchBattleEnd, onBattleEnd);
        }
    }

    public override void onEvent(AchievementManager.AchievementEvent e, object[] p)
    {
        if (!isComplete)
        {
            // The limit is inclusive. With maxDeathesCount 0, one lost building means the win does
            // not count. With maxDeathesCount 1, one loss still counts.
            if (buildingsDestroyed <= maxDeathesCount)
            {
                ++currentAmount;
            }
            if (currentAmount >= amountToCollect)
            {
                isComplete = true;
                OnComplete();
            }
        }
    }

    void OnBuildingDeath(Player player, ObvoNexGameObject sgo)
    {
        if (!isComplete)
        {
            BuildingObject build = sgo as BuildingObject;
            // Only buildings of the configured type are counted. Other losses do not affect the
            // limit.
            if (build != null && build.buildType == buildingToSurvive)
            {
                ++buildingsDestroyed;
            }
        }
    }

    void onBattleBegin(AchievementManager.AchievementEvent e, object[] p)
    {
        // The count is zeroed before the new subscription, so losses from the previous battle
        // never carry over.
        buildingsDestroyed = 0;
        PlayersController control = BattleControllers.GetPlayersController();

        if (control != null)
        {
            Player player = control.GetLocalPlayer();
            if (player != null)
            {
                player.SgoDeathObserver.Subscribe(OnBuildingDeath);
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
                player.SgoDeathObserver.UnSubscribe(OnBuildingDeath);
            }
        }
    }
}
