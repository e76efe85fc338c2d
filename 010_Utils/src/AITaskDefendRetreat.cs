/*
 * Retreat for defend mode that passes startPoint to its base. On an intent target it pops itself
 * and hands the notification to the task below, which must implement ITaskWithIntentPursuit.
 */
using UnityEngine;

public class AITaskDefendRetreat : AITaskRetreatBase
{
    public AITaskDefendRetreat(Unit dgo, Vector3 startPoint)
        : base(dgo, startPoint)
    {}

    protected override void OnTargetAcquired(ObvoNexGameObject targetSeeker, int weaponIndex)
	{
        ITargetSeeker seeker = targetSeeker as ITargetSeeker;
        Unit u = GetOwner();
        if (seeker.IsTargettingIntent(weaponIndex))
        {
            u.PopMovementTask();
            ITaskWithIntentPursuit t = u.PeekMovementTask() as ITaskWithIntentPursuit;

            t.NotifyTargetAcquired(targetSeeker, weaponIndex);
        }
	}
}//AITaskDefendRetreat
