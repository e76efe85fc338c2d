/*
 * Completes the achievement when the local player wins a battle while holding at least the
 * configured amount of money.
 */
using System;
using UnityEngine;

public class WinWithMoneyAchievement : BaseAchievement
{
    [SerializeField]
    private int amountToCollect;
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
            // The comparison is inclusive: with amountToCollect 500, a balance of exactly 500
            // counts.
            if(player.Money >= amountToCollect)
            {
                isComplete = true;
                OnComplete();
            }
        }
    }
}
