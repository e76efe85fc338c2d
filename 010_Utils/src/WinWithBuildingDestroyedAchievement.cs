/*
 * Completes the achievement when the local player wins a battle during which a building of the
 * configured type, owned by an opponent, died. Battle begin clears the flag and attaches
 * OnBuildingDeath to the death observer of each player who is neither the freedom player nor
 * allied with the local player. Battle end detaches the handler from the players selected by the
 * same filter. The death handler only sets the flag, and the win event turns that flag into
 * completion.
 */
using System;
using UnityEngine;

public class WinWithBuildingDestroyedAchievement : BaseAchievement
{
    [SerializeField]
    private BuildingType buildingToDestroy;
    /// <summary>
    /// Set by any matching death in the current battle and cleared at battle begin.
    /// </summary>
    private bool buildingDestroyed;

    public override void Init(AchievementManager mngr)
    {
        base.Init(mngr);
        if(!isComplete)
        {
            mngr.Subscribe( AchievementManager.AchievementEvent.AchBattleWin, onEvent);
            mngr.Subscribe(AchievementManager.AchievementEvent.AchBattleBegin, onBattleBegin);
            mngr.Subscribe(AchievementManager.AchievementEvent.AchBattleEnd, onBattleEnd);
        }
    }
    public override void onEvent(AchievementManager.AchievementEvent e, object[] p)
    {
        if(!isComplete)
        {
            if(buildingDestroyed)
            {
                isComplete = true;
                OnComplete();
            }
        }
    }
    private void OnBuildingDeath(Player player, ObvoNexGameObject sgo)
    {
        if (!isComplete)
        {
            // The as cast yields null for dead objects that are not buildings, so they are
            // skipped.
            BuildingObject building = sgo as BuildingObject;
            if (building != null && building.buildType == buildingToDestroy)
            {
                buildingDestroyed = true;
            }
        }
    }
    private void onBattleBegin(AchievementManager.AchievementEvent e, object[] p)
    {
        buildingDestroyed = false;
        PlayersController playersController = BattleControllers.GetPlayersController();
        if (playersController != null)
        {
            var enumerator = playersController.GetPlayers();
            foreach (Player player in enumerator)
            {
                // This filter must match the one in onBattleEnd so that each handler attached here
                // is detached there.
                if (!player.IsFreedomPlayer() && !playersController.AreAllies(playersController.GetLocalPlayer().GetId(), player.GetId()))
                {
                    player.SgoDeathObserver.Subscribe(OnBuildingDeath);
                }
            }
        }
    }
    private void onBattleEnd(AchievementManager.AchievementEvent e, object[] p)
    {
        PlayersController playersController = BattleControllers.GetPlayersController();
        if (playersController != null)
        {
            var enumerator = playersController.GetPlayers();
            foreach (Player player in enumerator)
            {
                // The player list is read again here rather than stored at battle begin.
                if (!player.IsFreedomPlayer() && !playersController.AreAllies(playersController.GetLocalPlayer().GetId(), player.GetId()))
                {
                    player.SgoDeathObserver.UnSubscribe(OnBuildingDeath);
                }
            } 
        }
    }
}
