/*
 * Drives the owner toward a destination in attack mode, but only while weapon 0 has no target;
 * acquiring a target pushes a berserk task on top. A task converted through Assign while a target
 * is already held delays that push to its next FixedUpdate through NeedReacquire.
 */
using UnityEngine;

public class AITaskAttackMove : AITaskMoveBase
{
    /// <summary>
    /// Set by Assign when the owner already holds a weapon-0 target and consumed by the next
    /// FixedUpdate; Suspend and Stop clear it, so a paused or stopped task does not push berserk
    /// later.
    /// </summary>
    private bool NeedReacquire;
    private bool detachReceived;
    
    public AITaskAttackMove(Unit dgo, Vector3 dest)
        : base(dgo, dest)
    {
        NeedReacquire = false;
    }
    //---------------------------------------------------------
	protected override void OnTargetAcquired(ObvoNexGameObject targetSeeker, int weaponIndex)
	{
        ITargetSeeker seeker = targetSeeker as ITargetSeeker;
        Unit o = GetOwner();
        // Logs an error, including detachReceived, when this task is not the top of the owner's
        // movement stack; the berserk task is pushed in either case.
        if (o.PeekMovementTask() != this)
            DebugExtension.LogError("u.PeekMovementTask() != this, detachReceived = " + detachReceived.ToString());
        o.PushMovementTask(AITaskFactory.AiTaskAttackBerserk(GetOwner(), weaponIndex));
	}
    //---------------------------------------------------------
    protected override bool CanMoveToDestination()
    {
        ITargetSeeker seeker = GetOwner();
        
        if (seeker == null)
            return true;

        // Only weapon 0 is consulted, so a target held by another weapon does not halt movement.
        return !seeker.HasTarget(0);
    }
    //---------------------------------------------------------
    public override void Assign(AITaskMoveBase src)
    {
        base.Assign(src);

        if (GetOwner().HasTarget(0))
            NeedReacquire = true;
    }
    public override void Detach()
    {
        base.Detach();

        detachReceived = true;
    }
    public override void FixedUpdate()
    {
        base.FixedUpdate();

        if (NeedReacquire)
        {
            // so we don't search for best target again
            OnTargetAcquired(GetOwner(), 0);
            NeedReacquire = false;
        }
    }
    public override void Suspend()
    {
        base.Suspend();
        NeedReacquire = false;
    }
    public override void Stop()
    {
        base.Stop();
        NeedReacquire = false;
    }
}//AITaskAttackMove

// AITaskAttackPursuit, AITaskAttackBerserk and AITaskAttackRetreat were moved
// to own files due to their big size.
