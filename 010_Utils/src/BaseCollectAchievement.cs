/*
 * Counts toward a target amount. onEvent takes the first event argument as the new count, and the
 * sub-achievement completes once that count reaches amountToCollect.
 */
using UnityEngine;

public class BaseCollectAchievement : BaseAchievement
{
    [SerializeField]
    protected int amountToCollect;
    protected int currentAmount;
    protected float FcurrentAmount;

    public int AmountToCollect { get { return amountToCollect; } }
    public int CurrentAmount { get { return currentAmount; } }
    public float FCurrentAmount { get { return FcurrentAmount; } }


    public override void onEvent(AchievementManager.AchievementEvent e, object[] p)
    {
        if(p.Length>0 && !isComplete)
        {
            // The payload must be a boxed int, or the unboxing cast throws. The count only rises:
            // with 3 stored and a target of 5, a value of 5 completes it, while a value of 2 is
            // ignored.
            int value = (int)p[0]; 
            if(value > currentAmount)
            {
                currentAmount = value;
                if (currentAmount >= amountToCollect)
                {
                    isComplete = true;
                    OnComplete();
                }
            }
        }
    }

    public void SetCurrentAmount(int a)
    {
        currentAmount = a;
    }
    
    public void SetFCurrentAmount(float a)
    {
        FcurrentAmount = a;
    }

    public override bool OnGui()
    {
        return false;
    }
}
