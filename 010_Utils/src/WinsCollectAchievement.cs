/*
 * Counts battle wins and completes at amountToCollect. When inRow is set, a loss zeroes progress,
 * so the wins must come consecutively.
 */
using UnityEngine;

public class WinsCollectAchievement : BaseCollectAchievement
{
    [SerializeField]
    private bool inRow;

    public override void Init(AchievementManager mngr)
    {
        base.Init(mngr);

        if (!isComplete)
        {
            mngr.Subscribe(AchievementManager.AchievementEvent.AchBattleWin, onBattleWin);
            mngr.Subscribe(AchievementManager.AchievementEvent.AchBattleLose, onBattleLose);
        }
    }

    void onBattleWin(AchievementManager.AchievementEvent e, object[] p)
    {
        if (!isComplete)
        {
            ++currentAmount;
            if (currentAmount >= amountToCollect)
            {
                isComplete = true;
                OnComplete();
            }
        }
    }

    void onBattleLose(AchievementManager.AchievementEvent e, object[] p)
    {
        // For example, with inRow set and a target of 3, the sequence win, win, loss, win leaves
        // progress at 1. Without inRow, losses leave progress untouched.
        if (inRow)
        {
            currentAmount = 0;
        }
    }
}
