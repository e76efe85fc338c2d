/*
 * Hold-stance retreat with startPoint Vector3.zero. Start and Resume only subscribe to target
 * acquisition and do not call the base retreat movement. The task pops itself on its first fixed
 * step. An intent acquisition before then pops it and passes the notification to the task below.
 */
using UnityEngine;

public class AITaskHoldRetreat : AITaskRetreatBase
{
	//=========================================================================
	public AITaskHoldRetreat(Unit dgo)
        : base(dgo, Vector3.zero)
	{
	}

	//=========================================================================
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
        ObvoNexGameObject owner = GetOwner();
        // Popped unconditionally, so the task lasts at most until the next physics step.
        owner.PopMovementTask();
    }

    //=========================================================================
    protected override void OnTargetAcquired(ObvoNexGameObject targetSeeker, int weaponIndex)
    {
        ITargetSeeker seeker = targetSeeker as ITargetSeeker;
        Unit owner = GetOwner();

        // The pop comes before the peek so that the notification goes to the task underneath,
        // which must implement ITaskWithIntentPursuit.
        if (seeker.IsTargettingIntent(weaponIndex))
        {
            owner.PopMovementTask();

            ITaskWithIntentPursuit task = owner.PeekMovementTask() as ITaskWithIntentPursuit;
            task.NotifyTargetAcquired(targetSeeker, weaponIndex);
        }
    }
}
