/// <summary>
/// Hold-stance move toward a fixed destination that gives way to intent targets. When a target is
/// acquired by intent, it pops itself and hands the notification to the task below.
/// </summary>
public class AITaskHoldMove : AITaskMoveBase
{
	//=========================================================================
	public AITaskHoldMove(Unit dgo, UnityEngine.Vector3 dest)
        : base(dgo, dest)
    {
	}

	//=========================================================================
    protected override void OnTargetAcquired(ObvoNexGameObject targetSeeker, int weaponIndex)
    {
        ITargetSeeker seeker = targetSeeker as ITargetSeeker;
        Unit owner = GetOwner();

        if (seeker.IsTargettingIntent(weaponIndex))
        {
            // The pop must come first so that PeekMovementTask returns the task underneath. The
            // cast expects that task to implement ITaskWithIntentPursuit, as AITaskIdleBase does.
            owner.PopMovementTask();

            ITaskWithIntentPursuit task = owner.PeekMovementTask() as ITaskWithIntentPursuit;
            task.NotifyTargetAcquired(targetSeeker, weaponIndex);
        }
    }
}
