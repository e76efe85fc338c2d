/*
 * Idle task for attack mode: when the owner acquires a target, it pushes a pursuit task for that
 * weapon. The pursuit is intent pursuit when the seeker reports intent targeting for it, and plain
 * pursuit otherwise.
 */
using UnityEngine;

public class AITaskAttackIdle : AITaskIdleBase
{
    public AITaskAttackIdle(Unit dgo)
        : base(dgo)
    { }

    protected Unit GetOwner() { return base.GetOwner() as Unit; }

    public override void Assign(AITaskIdleBase src)
    {
        base.Assign(src);
        // Cleared after base.Assign, so whatever return point the base leaves is dropped and the
        // converted task starts with none.
        pointOfReturn = null;
    }

	//---------------------------------------------------------
    protected override void OnTargetAcquired(ObvoNexGameObject targetSeeker, int weaponIndex)
	{
        ITargetSeeker seeker = targetSeeker as ITargetSeeker;

        if (seeker.IsTargettingIntent(weaponIndex))
        {
            GetOwner().PushMovementTask(AITaskFactory.AiTaskAttackIntentPursuit(GetOwner(), weaponIndex));
        }
        else
        {
            GetOwner().PushMovementTask(AITaskFactory.AiTaskAttackPursuit(GetOwner(), weaponIndex));
        }
	}
}//AITaskAttackIdle
