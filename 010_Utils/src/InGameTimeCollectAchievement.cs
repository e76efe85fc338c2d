/*
 * At each battle end, takes the first event argument as a float progress value and overwrites the
 * stored amounts with it instead of adding to them. The achievement completes once that value
 * reaches amountToCollect.
 */
using UnityEngine;
using System;

public class InGameTimeCollectAchievement : BaseCollectAchievement
{
    public override void Init(AchievementManager mngr)
    {
        base.Init(mngr);

        if (!isComplete)
        {
            mngr.Subscribe(AchievementManager.AchievementEvent.AchBattleEnd, onEvent);
        }
    }

    public override void onEvent(AchievementManager.AchievementEvent e, object[] p)
    {
        if (p.Length > 0 && !isComplete)
        {
            // Unboxing requires a boxed float here. The int copy truncates, so 59.9 becomes 59 and
            // would not meet a target of 60.
            float timeInFloat = (float)p[0];
            this.FcurrentAmount = timeInFloat;
            this.currentAmount = (int)this.FcurrentAmount;

            if (currentAmount >= amountToCollect)
            {
                isComplete = true;
                OnComplete();
            }
        }
    }
}
