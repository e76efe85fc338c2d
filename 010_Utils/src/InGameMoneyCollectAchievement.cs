/*
 * Hooks the inherited onEvent handler to in-game money updates, but only while the achievement is
 * incomplete.
 */
using UnityEngine;

public class InGameMoneyCollectAchievement : BaseCollectAchievement
{
    public override void Init(AchievementManager mngr)
    {
        base.Init(mngr);

        if (!isComplete)
        {
            mngr.Subscribe(AchievementManager.AchievementEvent.AchInGameMoneyUpdated, onEvent);
        }
    }
}
