/*
 * Flies the owner at a ground point. Once the owner is within fire range of that point in the
 * plane, the destination is pushed further along the current heading, one time only, so the run
 * carries past the point. The task pops itself when the mover reports the destination reached, and
 * Resume re-issues the stored destination.
 */
using UnityEngine;

public class AITaskBomberAttack : AITaskBase
{
    protected Vector3       destination;
    /// <summary>
    /// Guards the extension so it happens at most once per task.
    /// </summary>
    protected bool          destinationWasUpdated;

    public AITaskBomberAttack(Unit dgo, Vector3 dest)
        : base(dgo)
    {
        destination = dest;
        destinationWasUpdated = false;
    }
    //---------------------------------------------------------
    public override void Start()
    {
        MoveToDestination();
    }
    //---------------------------------------------------------
    public override void Pause()
    {
        Suspend();
    }
    //---------------------------------------------------------
    public override void Suspend()
    {
    }
    //---------------------------------------------------------
    public override void Resume()
    {
        MoveToDestination();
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
        Unit o = GetOwner();

        if (!destinationWasUpdated)
        {
            // try to update destination right after midpoint was passed

            float   drop        = o.GetFireRange(0);
            Vector3 curPos      = o.GetSimulationPosition();
            Vector3 curDest     = o.GetMover().GetDestination();

            // Example: the owner is at (7,0,0), the mover destination is (10,0,0) and the fire
            // range is 3. The planar distance is 3, which is within range, so the new destination
            // becomes (10,0,0) + (3,0,0) = (13,0,0).
            if (MathUtils.DistanceInPlane(o.GetSimulationPosition(), destination) <= drop)
            {
                curPos.y = 0;
                curDest.y = 0;
                // The offset has zero height, so the new destination keeps the mover destination's
                // y value.
                destination = o.GetMover().GetDestination() + (curDest - curPos);
                MoveToDestination();

                destinationWasUpdated = true;
            }
        }
        if (o.GetMover().IsDestinationReached())
        {
            o.PopMovementTask();
        }
    }

    private void MoveToDestination()
    {
        Unit o = GetOwner();
        o.GetMover().SetDestination(destination);
    }

    protected Unit              GetOwner()
    {
        return base.GetOwner() as Unit;
    }
}//AITaskBomberAttack
