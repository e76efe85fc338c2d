/*
 * Attack-mode retreat that pops itself on its first FixedUpdate. Start and Resume subscribe it to
 * target acquisition; an intent target removes it and forwards the notification to the task
 * beneath, which must implement ITaskWithIntentPursuit.
 */
using UnityEngine;
using System;

public class AITaskAttackRetreat : AITaskRetreatBase
{
    public AITaskAttackRetreat(Unit dgo)
        : base(dgo, Vector3.zero)
    { }

    public override void Start()
    {
        GetOwner().TargetAcquiredObserver.Subscribe(OnTargetAcquired);
    }

    public override void Resume()
    {
        GetOwner().TargetAcquiredObserver.Subscribe(OnTargetAcquired);
    }

    public override void FixedUpdate()
    {
        ObvoNexGameObject o = GetOwner();
        o.PopMovementTask();
    }

    protected override void OnTargetAcquired(ObvoNexGameObject targetSeeker, int weaponIndex)
    {
        ITargetSeeker seeker = targetSeeker as ITargetSeeker;
        Unit u = GetOwner();
        if (seeker.IsTargettingIntent(weaponIndex))
        {
            // Popping first makes the task below the top, so Peek returns the task that gets
            // notified.
            u.PopMovementTask();
            ITaskWithIntentPursuit t = u.PeekMovementTask() as ITaskWithIntentPursuit;

            t.NotifyTargetAcquired(targetSeeker, weaponIndex);
        }
    }
}//AITaskAttackRetreat
