/*
 * Makes a fighter dive at its first target. Start swaps in a DivingMover set up from the fighter's
 * incoming direction, speed, flight heights and flight distance. It then takes one snapshot of
 * target 0's position and sends it to the mover as the destination. FixedUpdate pops this task
 * once the mover reports the destination reached. Stop swaps in a DoNothingMover. Pause, Suspend
 * and Resume change nothing, so the dive goes on unchanged.
 */
using UnityEngine;

public class AITaskFighterAttack : AITaskBase
{
	//=========================================================================
    private Vector3? cachedDestination;
    
	//=========================================================================
    public AITaskFighterAttack(Unit dgo)
        : base(dgo)
    {
    }

    protected FighterUnit GetOwner()
    {
        return base.GetOwner() as FighterUnit;
    }

    //=========================================================================
    public override void Start()
    {
        FighterUnit ownerFighter = GetOwner();

        // The mover must be replaced before GetMover is cast to DivingMover and configured. The
        // destination is set only after all its parameters are in place.
        ownerFighter.ReplaceMover<DivingMover>();
        DivingMover mover = ownerFighter.GetMover() as DivingMover;
        mover.MovementDirection = ownerFighter.IncomingDirection;
        mover.MovementSpeed = ownerFighter.Speed;
        mover.StartFlightHeight = ownerFighter.maximalFlightHeight;
        mover.MinimumFlightHeight = ownerFighter.minimalFlightHeight;
        mover.DistanceToTravel = ownerFighter.flightDistance;

        // The destination is captured once here, so later movement of the target is not followed
        // during the dive.
        UpdateDestination(); 
        MoveToDestination();
    }

    public override void Pause()
    {
        Suspend();
    }

    public override void Suspend()
    {
    }

    public override void Resume()
    {
    }

    public override void Stop()
    {
        FighterUnit ownerFighter = GetOwner();
        ownerFighter.ReplaceMover<DoNothingMover>();
    }

    public override void Update()
    {
    }

    public override void FixedUpdate()
    {
        Unit owner = GetOwner();

        if (owner.GetMover().IsDestinationReached())
        {
            owner.PopMovementTask();
        }
    }

    //=========================================================================
    private void MoveToDestination()
    {
        // With no target at Start, no destination is sent and the DivingMover keeps whatever state
        // it was given above.
        if (cachedDestination.HasValue)
        {
            FighterUnit ownerFighter = GetOwner();
            ownerFighter.GetMover().SetDestination(cachedDestination);
        }
    }

    private bool IsDestinationUpdated()
    {
        if (!cachedDestination.HasValue)
        {
            return true;
        }

        FighterUnit ownerFighter = GetOwner();
        Vector3 currentPos = ownerFighter.GetSimulationPosition();
        // Returns true when no destination is cached, or when the fighter's distance to the cached
        // destination is nonzero after MathUtils.CheckPrecision.
        return MathUtils.CheckPrecision(Vector3.Distance(currentPos, cachedDestination.Value)) != 0.0f;
    }

    private void UpdateDestination()
    {
        FighterUnit ownerFighter = GetOwner();
        ObvoNexGameObject attackTarget = ownerFighter.GetTarget(0);

        if (attackTarget == null)
        {
            cachedDestination = null;
        }
        else
        {
            // Copies the target's current simulation position as a value snapshot.
            cachedDestination = ownerFighter.GetTarget(0).GetSimulationPosition();
        }
    }
}
