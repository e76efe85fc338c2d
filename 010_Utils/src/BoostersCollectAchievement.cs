/*
 * Counts booster-open events toward the target, and subscribes to the manager at Init only when it
 * is not yet complete.
 */
using System;
using UnityEngine;

public class BoostersCollectAchievement : BaseCollectAchievement
{
    public override void Init(AchievementManager mngr)
    {
        base.Init(mngr);

        if (!isComplete)
        {
            mngr.Subscribe(AchievementManager.AchievementEvent.AchBoosterOpened, onEvent);
        }
    }

    public override void onEvent(AchievementManager.AchievementEvent e, object[] p)
    {
        if (!isComplete)
        {
            // The payload is ignored and each event adds one, so a target of 3 completes on the
            // third event.
            currentAmount += 1;
            if (currentAmount >= amountToCollect)
            {
                isComplete = true;
                OnComplete();
            }
        }
    }
}
