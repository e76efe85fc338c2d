/*
 * Base for tasks that steer the owner's mover to a stored destination while listening for target
 * acquisition. The subscription is added in Start, Resume and Assign, and removed in Suspend, Stop
 * and Detach. Each of these is skipped when the owner is not a Unit. The destination is sent to
 * the mover on Start, on Resume and on every fixed step, whenever CanMoveToDestination allows it.
 */
using UnityEngine;

public abstract class AITaskMoveBase : AITaskBase
{
	//=========================================================================
    protected Vector3 destination;

	//=========================================================================
    protected abstract void OnTargetAcquired(ObvoNexGameObject targetSeeker, int weaponIndex);

	//=========================================================================
    public AITaskMoveBase(Unit dgo, Vector3 dest) : base(dgo)
    {
        destination = dest;
    }

    protected Unit GetOwner()
    {
        return base.GetOwner() as Unit;
    }

    //=========================================================================
    public virtual void Assign(AITaskMoveBase src)
    {
        destination = src.destination;

        ITargetSeeker owner = GetOwner();
        // GetOwner uses an as-cast, so it returns null when the owner is not a Unit.
        if (owner != null)
        {
            owner.GetTargetAcquiredObserver().Subscribe(OnTargetAcquired);
        }
    }
    
    //=========================================================================
    public override void Detach()
    {
        ITargetSeeker owner = GetOwner();
        if (owner != null)
        {
            owner.GetTargetAcquiredObserver().UnSubscribe(OnTargetAcquired);
        }

        base.Detach();
    }

    //=========================================================================
    public override void Start() 
    {
        ITargetSeeker owner = GetOwner();
        if (owner != null)
        {
            owner.GetTargetAcquiredObserver().Subscribe(OnTargetAcquired);
        }

        if (CanMoveToDestination())
        {
            MoveToDestination();
        }
    }

    public override void Pause()
    {
        Suspend();
    }

    public override void Suspend()
    {
        ITargetSeeker owner = GetOwner();
        if (owner != null)
        {
            owner.GetTargetAcquiredObserver().UnSubscribe(OnTargetAcquired);
        }
    }

    public override void Resume()
    {
        ITargetSeeker owner = GetOwner();
        if (owner != null)
        {
            owner.GetTargetAcquiredObserver().Subscribe(OnTargetAcquired);
        }

        if (CanMoveToDestination())
        {
            MoveToDestination();
        }
    }

    public override void Stop() 
    {
        ITargetSeeker owner = GetOwner();
        if (owner != null)
        {
            owner.GetTargetAcquiredObserver().UnSubscribe(OnTargetAcquired);
        }

        // Setting the destination to the current simulated position and sending it makes the unit
        // halt where it stands.
        Unit ownerUnit = GetOwner();

        destination = ownerUnit.GetSimulationPosition();
        MoveToDestination();
    }

    public override void Update()
    {
    }

    public override void FixedUpdate()
    {
        Unit owner = GetOwner();

        // The destination is sent again on every fixed step, so the mover keeps being pointed at
        // it.
        if (CanMoveToDestination())
        {
            MoveToDestination();
        }
    }

    //=========================================================================
    protected virtual bool CanMoveToDestination()
    {
        // Hook for subclasses to hold back movement; the default always allows it.
        return true;
    }

    protected void MoveToDestination()
    {
        Unit owner = GetOwner();
        Mover mover = owner.GetMover();

        mover.SetDestination(destination);
    }
}
