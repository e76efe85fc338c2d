/*
 * Base for retreat tasks that move the owner away from aggressors it cannot hit with weapon 0,
 * then back to startPoint. On each fixed step, while the owner reports unreachable aggressors, it
 * recomputes a retreat point and heads there. Otherwise it heads for the start point, and pops
 * once the mover's destination is the start point and has been reached. The retreat point is
 * startPoint plus the sum of one push vector per unreachable Unit aggressor, clamped to 50. The
 * target-acquired subscription follows the lifecycle methods.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class AITaskRetreatBase : AITaskBase
{
	//=========================================================================
    protected const float MAX_DISTANCE_FROM_START = 50.0f;

    /// <summary>
    /// These lists are reused across calls and cleared on each collection.
    /// </summary>
    private List<Vector3> unreachableAggressorsPos = new List<Vector3>();
    private List<float> unreachableAggressorsRange = new List<float>();

    protected float aggressorRangeMod;
    protected Vector3 startPoint;

	//=========================================================================
    protected abstract void OnTargetAcquired(ObvoNexGameObject targetSeeker, int weaponIndex);

	//=========================================================================
    public AITaskRetreatBase(Unit dgo, Vector3 startPoint) : base(dgo)
    {
        this.startPoint = startPoint;
        Vector3 bounds = BoundsCalculator.GetBounds(dgo.gameObject).size;
        // Twice the larger horizontal extent of the owner's bounds; bounds of 4 by 2 by 6 give 12.
        aggressorRangeMod = ((bounds.x > bounds.z) ? bounds.x : bounds.z) * 2;
    }

    protected Unit GetOwner()
    {
        return base.GetOwner() as Unit;
    }

    //=========================================================================
    public virtual void Assign(AITaskRetreatBase src)
    {
        startPoint = src.startPoint;
        aggressorRangeMod = src.aggressorRangeMod;
        GetOwner().TargetAcquiredObserver.Subscribe(OnTargetAcquired);
    }
    
    //=========================================================================
    public override void Detach()
    {
        GetOwner().TargetAcquiredObserver.UnSubscribe(OnTargetAcquired);
        base.Detach();   
    }

    public override void Start()
    {
        GetOwner().TargetAcquiredObserver.Subscribe(OnTargetAcquired);

        MoveToRetreatPoint();
    }

    public override void Pause()
    {
        Suspend();
    }

    public override void Suspend()
    {
        GetOwner().TargetAcquiredObserver.UnSubscribe(OnTargetAcquired);
    }

    public override void Resume()
    {
        GetOwner().TargetAcquiredObserver.Subscribe(OnTargetAcquired);

        MoveToRetreatPoint();
    }

    public override void Stop()
    {
        GetOwner().TargetAcquiredObserver.UnSubscribe(OnTargetAcquired);
    }

    public override void Update()
    {
    }

    public override void FixedUpdate()
    {
        Unit owner = GetOwner();
        
        // Retreating takes precedence over returning to the start point.
        if (owner.HasUnreachableAgressors())
        {
            MoveToRetreatPoint();
            return;
        }

        if (IsStartPointReached())
        {
            owner.PopMovementTask();
        }
        else
        {
            MoveToStartPoint();
        }
    }

    //=========================================================================
    protected void CollectUnreachableAggressors(ref List<Vector3> positions, ref List<float> ranges)
    {
        Unit owner = GetOwner();
        positions.Clear();
        ranges.Clear();

        for(int i = 0; i < owner.GetAggressorsCount(); ++i)
        {
            ObvoNexGameObject aggressor = owner.GetAggressorAt(i);
            // Only aggressors the owner cannot reach with weapon 0 count, and only Units among
            // them, since their fire range is needed.
            if (owner.CanReachWithFire(aggressor, 0) == false)
            {
                Unit unitAggressor = aggressor as Unit;
                if (unitAggressor != null)
                {
                    positions.Add(aggressor.GetSimulationPosition());
                    ranges.Add(unitAggressor.GetFireRange(0));
                }
            }
        }
    }

    protected Vector3 CalculateRetreatVector(List<Vector3> positions, List<float> ranges)
    {
        Vector3 res = Vector3.zero;

        for (int i = 0; i < positions.Count; ++i)
        {
            // The distance is measured from startPoint, not from the owner's current position.
            Vector3 aggressorToUnit = startPoint - positions[i];
            // Example: aggressor fire range 20, distance 15 from startPoint, mod 12 gives a push
            // of 17. If the distance exceeds range plus mod, the value is negative and the vector
            // points toward the aggressor. The distance includes height, but y is cleared
            // afterward, so the push is horizontal.
            float modifiedRange = ranges[i] - aggressorToUnit.magnitude + aggressorRangeMod;
            aggressorToUnit.y = 0;
            aggressorToUnit = aggressorToUnit.normalized * modifiedRange;
            res += aggressorToUnit;
        }

        // Limits the total offset from startPoint to 50 units however many aggressors add to it.
        res = Vector3.ClampMagnitude(res, MAX_DISTANCE_FROM_START);

        return res;
    }

    protected Vector3 GetRetreatPoint()
    {
        CollectUnreachableAggressors(ref unreachableAggressorsPos, ref unreachableAggressorsRange);
        Vector3 retreatVec = CalculateRetreatVector(unreachableAggressorsPos, unreachableAggressorsRange);
        return startPoint + retreatVec;
    }

    protected void MoveToRetreatPoint()
    {
        Unit owner = GetOwner();
        Vector3 fighterPos = owner.GetSimulationPosition();
        Vector3 retreatPoint = GetRetreatPoint();

        // At first the destination is exactly the retreat point. If it cannot be reached, the
        // distance shrinks by 1 unit at a time until it can be reached or is no more than 1. When
        // the retreat point equals the owner's position, the normalized vector is zero and the
        // destination stays at the owner.
        Vector3 vec = retreatPoint - fighterPos;
        float retreatRange = vec.magnitude;
        vec.Normalize();

        Vector3 closerRetreatPoint = fighterPos + vec * retreatRange;

        Mover mover = owner.GetMover();
        mover.SetDestination(closerRetreatPoint);

        while (!mover.CanDestinationBeReached() && retreatRange > 1f)
        {
            retreatRange -= 1f;
            closerRetreatPoint = fighterPos + vec * retreatRange;
            mover.SetDestination(closerRetreatPoint);
        }
    }

    protected bool IsStartPointReached()
    {
        Unit owner = GetOwner();
        Mover mover = owner.GetMover();
        // Exact Vector3 equality, so this holds only after MoveToStartPoint has set startPoint as
        // the destination. While a retreat destination is set it is false, and FixedUpdate calls
        // MoveToStartPoint instead.
        return mover.GetDestination().Equals(startPoint) && mover.IsDestinationReached();
    }

    protected void MoveToStartPoint()
    {
        Unit owner = GetOwner();
        Mover mover = owner.GetMover();
        mover.SetDestination(startPoint);
    }
}
