/*
 * Completes the achievement when the local player's phase at the moment of a battle win equals the
 * configured target phase.
 */
using System;
using UnityEngine;

public class WinWithPhaseAchievement : BaseAchievement
{
    [SerializeField]
    private int targetPhase;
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
            PlayersController playersController = BattleControllers.GetPlayersController();
            Player player = playersController.GetLocalPlayer();
            // The phase must match exactly: with targetPhase 3, winning in phase 4 does not
            // complete it.
            if(player.Phase == targetPhase)
            {
                isComplete = true;
                OnComplete();
            }
        }
    }
}
