/*
 * Hooks the inherited onEvent handler to the money-change event that matches the tracked currency:
 * Credits or Skulls. Progress handling is left to the base class.
 */
using UnityEngine;

public class MoneyCollectAchievement : BaseCollectAchievement
{
    [SerializeField]
    private Money.InternalType moneyTypeToTrack;

    public override void Init(AchievementManager mngr)
    {
        base.Init(mngr);

        if (!isComplete)
        {
            // Only Credits and Skulls subscribe. For any other currency type, nothing is hooked
            // here.
            switch (moneyTypeToTrack)
            {
                case Money.InternalType.Credits:
                    {
                        mngr.Subscribe(AchievementManager.AchievementEvent.AchMoneyChanged, onEvent);
                    }
                    break;
                case Money.InternalType.Skulls:
                    {
                        mngr.Subscribe(AchievementManager.AchievementEvent.AchGoldenMoneyChanged, onEvent);
                    }
                    break;
            }
        }
    }
}
