/*
 * Idle task for a bomber. It records where the owner stood when another task paused it, flies back
 * there on Resume, and forgets the point once the mover has arrived within 0.1 m of it.
 */
using System;
using UnityEngine;

public class AITaskBomberIdle : AITaskBase
{
    private Nullable<Vector3>       pointOfReturn;

    public AITaskBomberIdle(Unit dgo)
        : base(dgo)
    {
        pointOfReturn = null;
    }
    //---------------------------------------------------------
    public override void Start()
    {
    }
    //---------------------------------------------------------
    public override void Pause()
    {
        Suspend();
        // A point still set from an earlier pause is kept, so an interrupted return still heads to
        // the original spot.
        if (pointOfReturn == null)
            pointOfReturn = GetOwner().GetSimulationPosition();
    }
    //---------------------------------------------------------
    public override void Suspend()
    {
    }
    //---------------------------------------------------------
    public override void Resume()
    {
        if (pointOfReturn != null)
            MoveBack();
    }
    //---------------------------------------------------------
    public override void Stop()
    {
    }
    //---------------------------------------------------------
    public override void Update()
    {
    }
    //---------------------------------------------------------
    public override void FixedUpdate()
    {
        if (pointOfReturn == null)
            return;

        Unit o = GetOwner();
        var m = o.GetMover();
        if (m.IsDestinationReached())
        {
            // This is a full three-dimensional distance, so a height difference alone can keep the
            // point from being cleared.
            if (Vector3.Distance(o.GetSimulationPosition(), pointOfReturn.Value) < 0.1f)
                pointOfReturn = null;
        }
    }

    protected Unit GetOwner()
    {
        return base.GetOwner() as Unit;
    }

    void MoveBack()
    {
        Unit o = GetOwner();
        o.GetMover().SetDestination(pointOfReturn);
    }
}//AITaskBomberIdle
