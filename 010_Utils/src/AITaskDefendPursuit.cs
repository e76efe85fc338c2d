/*
 * Pursuit for defend mode that ends by walking the owner back to startPoint. Start and Resume
 * subscribe to target loss and send the mover there unless it has already settled on that point.
 * FixedUpdate pops the task once it has.
 */
using System;
using UnityEngine;

public class AITaskDefendPursuit : AITaskPursuitBase
{
    public AITaskDefendPursuit(Unit dgo, Vector3 startPoint, int weaponIndex)
        : base(dgo, startPoint, weaponIndex)
    { }

    public override void Start()
    {
        GetOwner().TargetLostObserver.Subscribe(OnTargetLost);

        if (!IsStartPointReached())
            MoveToStartPoint();
    }

    public override void Resume()
    {
        GetOwner().TargetLostObserver.Subscribe(OnTargetLost);

        if (!IsStartPointReached())
            MoveToStartPoint();
    }

    public override void FixedUpdate()
    {
        if (IsStartPointReached())
        {
            Unit o = GetOwner();
            o.PopMovementTask();
        }
    }

    private bool                    IsStartPointReached()
    {
        Unit        o = GetOwner();
        Mover       m = o.GetMover();
        // Vector3.Equals compares components exactly, so this holds only while the mover's
        // destination is exactly startPoint.
        return (m.GetDestination().Equals(startPoint) && m.IsDestinationReached());
    }

    private void                    MoveToStartPoint()
    {
        Unit o = GetOwner();
        var m = o.GetMover();
        m.SetDestination(startPoint);
    }
}//AITaskDefendPursuit
