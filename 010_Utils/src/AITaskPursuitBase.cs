/*
 * Base for chasing the target of one weapon. On Start and on each fixed step, if both the owner
 * and the mover's current destination are farther from the target than 70% of fire range, the
 * destination moves to a point 75% of fire range from the target, on the owner's side. That
 * distance shrinks until the mover can reach it. The task pops itself when the owner has no target
 * for its weapon, or when a target-lost event arrives for that weapon. The target-lost
 * subscription follows the lifecycle methods.
 */
using UnityEngine;

public abstract class AITaskPursuitBase : AITaskBase
{
    //=========================================================================
    protected const float PURSUIT_START_RANGE_THRESHOLD = 0.7f;
    protected const float PURSUIT_APPROACH_RANGE_THRESHOLD = 0.75f;

    protected Vector3 startPoint;
    protected int weaponIndex;

    private int prevId;

	//=========================================================================
    public AITaskPursuitBase(Unit dgo, Vector3 startPoint, int weaponIndex) : base(dgo)
    {
        this.startPoint = startPoint;
        this.weaponIndex = weaponIndex;
    }

    protected Unit GetOwner()
    {
        return base.GetOwner() as Unit;
    }

    //=========================================================================
    public virtual void Assign(AITaskPursuitBase src)
    {
        startPoint = src.startPoint;
        weaponIndex = src.weaponIndex;

        GetOwner().TargetLostObserver.Subscribe(OnTargetLost);
    }

    //=========================================================================
    public override void Detach()
    {
        GetOwner().TargetLostObserver.UnSubscribe(OnTargetLost);
        base.Detach();   
    }

    public override void Start()
    {
        GetOwner().TargetLostObserver.Subscribe(OnTargetLost);

        MoveTowardsTarget();
    }

    public override void Pause()
    {
        Suspend();
    }

    public override void Suspend()
    {
        GetOwner().TargetLostObserver.UnSubscribe(OnTargetLost);
    }

    public override void Resume()
    {
        GetOwner().TargetLostObserver.Subscribe(OnTargetLost);
    }

    public override void Stop()
    {
        GetOwner().TargetLostObserver.UnSubscribe(OnTargetLost);
    }

    public override void Update()
    {
    }

    public override void FixedUpdate()
    {
        MoveTowardsTarget();
    }

    //=========================================================================
    protected virtual void OnTargetLost(ObvoNexGameObject sgo, int weaponIndex)
    {
        // Losses reported for other weapons are ignored.
        if (weaponIndex == this.weaponIndex)
        {
            GetOwner().PopMovementTask();
        }
    }

    protected virtual void MoveTowardsTarget()
    {
        Unit owner = GetOwner();
        Vector3 ownerPosition = owner.GetSimulationPosition();

        // With no target the task pops at once, which can happen inside Start.
        if (owner.GetTarget(weaponIndex) == null)
        {
            GetOwner().PopMovementTask();
            return;
        }
        prevId = owner.GetTarget(weaponIndex).GetId();

        Vector3 targetPosition = owner.GetTarget(weaponIndex).GetSimulationPosition();

        float range = Vector3.Distance(ownerPosition, targetPosition);

        Vector3 currentDestination = owner.GetMover().GetDestination();
        float destRange = Vector3.Distance(currentDestination, targetPosition);

        // Example with fire range 20: owner 30 away and destination 25 from the target gives 30 >
        // 14 and 25 > 14, so a new point is set 15 from the target.
        if (range > owner.GetFireRange(weaponIndex) * PURSUIT_START_RANGE_THRESHOLD && destRange > owner.GetFireRange(weaponIndex) * PURSUIT_START_RANGE_THRESHOLD)
        {
            // The vector points from the target toward the owner, so the new point lies on the
            // owner's side of the target.
            Vector3 ownerToTargetVector = (ownerPosition - targetPosition).normalized;
            float WeaponFireRange = owner.GetFireRange(weaponIndex);
            float pursuitRangeAdjustment = 0;
            float pursuitRange = WeaponFireRange * (PURSUIT_APPROACH_RANGE_THRESHOLD - pursuitRangeAdjustment);
            
            Vector3 newDestinationPoint = targetPosition + ownerToTargetVector * pursuitRange;

            Mover mover = owner.GetMover();
            mover.SetDestination(newDestinationPoint);

            // this is a quick fix to avoid preventing unit to get to intended target due to pathing restriction
            // this will just reduce the pursuit range to get a valid destination  

            while(pursuitRangeAdjustment < PURSUIT_APPROACH_RANGE_THRESHOLD && !mover.CanDestinationBeReached()) 
             {                 
                 // Each retry takes 0.1 of fire range off the approach distance. With range 20 the
                 // tries go 15, 13, 11 down to 1, then -1, which puts the point slightly past the
                 // target. That makes at most eight retries.
                 pursuitRangeAdjustment += 0.1f;
                 pursuitRange = owner.GetFireRange(weaponIndex) * (PURSUIT_APPROACH_RANGE_THRESHOLD - pursuitRangeAdjustment);
     
                 newDestinationPoint = targetPosition + ownerToTargetVector * pursuitRange;
                 mover.SetDestination(newDestinationPoint);
             }
        }
    }
}
