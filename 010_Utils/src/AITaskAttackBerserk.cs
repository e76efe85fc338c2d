using UnityEngine;
using System;

/// <summary>
/// Pursuit that moves to a point within weapon range on the line from the target to the unit,
/// stepping closer when that point cannot be reached.
/// </summary>
public class AITaskAttackBerserk : AITaskAttackPursuit
{
    /// <summary>
    /// The destination counts as settled within this share of weapon range, e.g. range 8 m gives 2
    /// m.
    /// </summary>
    protected const float           PURSUIT_DESTINATION_RANGE_THRESHOLD = 0.25f; // (m)
    
    private class Vector3Holder
    {
        public UnityEngine.Vector3 data;

        public Vector3Holder() { }
        public Vector3Holder(UnityEngine.Vector3 data)
        {
            this.data = data;
        }
    }

    public AITaskAttackBerserk(Unit dgo, int weaponIndex)
        : base(dgo, weaponIndex)
    { }

    /// <summary>
    /// Judges candidate points from the mover; only candidates within the threshold of the desired
    /// point are weighed, otherwise the current one stays.
    /// </summary>
    WorldGranulationController.GranulationResultQuality CheckCalculatedDestination(Vector3 newPos, Vector3 curPos, object userData)
    {
        WorldGranulationController.GranulationResultQuality res = WorldGranulationController.GranulationResultQuality.CURRENT_IS_BEST;

        Unit o = GetOwner();
        Vector3 dest = (userData as Vector3Holder).data;
        dest.y = 0;
        Vector3 curOwnerPos = o.GetSimulationPosition();
        curOwnerPos.y = 0;
        // Needs a live target for weaponIndex; a null target throws here.
        Vector3 curTargetPos = o.GetTarget(weaponIndex).GetSimulationPosition();
        curTargetPos.y = 0;
        float weaponRange = o.GetFireRange(weaponIndex);

        if (Vector3.Distance(newPos, dest) < weaponRange * PURSUIT_DESTINATION_RANGE_THRESHOLD)
        {
            float dist1 = Vector3.Distance(curPos, curTargetPos);
            // A current point already within range is kept even if the new one is closer.
            if (dist1 < weaponRange)
                res = WorldGranulationController.GranulationResultQuality.CURRENT_IS_BEST;
            else
            {
                float dist2 = Vector3.Distance(newPos, curTargetPos);
                if (dist2 < dist1)
                    res = WorldGranulationController.GranulationResultQuality.NEW_IS_BETTER;
                else
                    res = WorldGranulationController.GranulationResultQuality.NEW_IS_WORSE;
            }
        }
        return res;
    }

    protected override void MoveTowardsTarget()
    {
        Unit          o             = GetOwner();
        Mover         oMover        = o.GetMover();
        ObvoNexGameObject targetObject  = o.GetTarget(weaponIndex);
        if (targetObject != null)
        {
            // Distances are measured flat, so height differences do not hold up firing range.
            Vector3       curOwnerPos   = o.GetSimulationPosition();       curOwnerPos.y   = 0; // drop points to plane for sure
            Vector3       curTargetPos  = targetObject.GetSimulationPosition();      curTargetPos.y  = 0;
            Vector3       curDestPos    = oMover.GetDestination();         curDestPos.y    = 0;

            float         curTargetDist = Vector3.Distance(curOwnerPos, curTargetPos);
            float         curDestDist   = Vector3.Distance(curDestPos,  curTargetPos); // if target moved
            float         destOwnerDist = Vector3.Distance(curDestPos,  curOwnerPos);
            float         weaponRange   = o.GetFireRange(weaponIndex);

            // In range and at rest, the unit stays; any other state below finds a new destination.
            if (curTargetDist < weaponRange && oMover.IsDestinationReached())
                return; // we don't need to do anything if we are in range and staying still. Destination dist not checked explicitly, because it
                        // could remain the same, making curDestDist and destOwnerDist be in range -> no new drivers assign -> 
                        // owner will sit in point until target is running away, and there would be no reason to ignore that.

            if (curDestDist < weaponRange && destOwnerDist < weaponRange * PURSUIT_DESTINATION_RANGE_THRESHOLD)
                return; // if we are now out of our dest circle, but we already have destination inited

            // Calculate initial pursuit direction
            Vector3       align         = (curOwnerPos - curTargetPos).normalized;

            // Prepare required modifier for destination
            float         scale         = 0;

            // Calculate max distance, no more than what is required, this will allow us
            // to shorten path if it needed (for example, close the distance just by 10% and continue pursuit run that way)
            float         desiredDist   = weaponRange * (PURSUIT_APPROACH_RANGE_THRESHOLD - scale);
            // Never picks a point farther from the target than the unit already is.
            if (curTargetDist < desiredDist)
                desiredDist = curTargetDist;

            // Desired destination
            Vector3              desiredDestPosition = curTargetPos + align * desiredDist;

            // The old destination is out of range, so the point is tested now and only set if it
            // lands in range.
            if (curDestDist >= weaponRange)
            {
                // calculate final position right away, so court would not erase our destination pos
                // during deffered destination set
                Nullable<Vector3> destPos = oMover.TestDestination(desiredDestPosition, CheckCalculatedDestination, new Vector3Holder(desiredDestPosition));
                // Assumes TestDestination returns a value; Value throws on null.
                curDestDist = Vector3.Distance(destPos.Value, curTargetPos);

                if (curDestDist < weaponRange)
                    oMover.SetDestination(destPos);
            }
            else
            {
                // Passing the check lets the mover choose a nearby point through the callback.
                oMover.SetDestination(desiredDestPosition, CheckCalculatedDestination, new Vector3Holder(desiredDestPosition));
            }

            // Check if resulting destination can't be reached and, if so, move the target point
            // closer step by step
            while
            (
                !oMover.CanDestinationBeReached()
             && scale < PURSUIT_APPROACH_RANGE_THRESHOLD
            )
            {
                // Each failed try brings the point 10% of weapon range closer, until scale reaches
                // the approach threshold.
                scale += 0.1f;
                desiredDist = weaponRange * (PURSUIT_APPROACH_RANGE_THRESHOLD - scale);
                desiredDestPosition = curTargetPos + align * desiredDist;

                oMover.SetDestination(desiredDestPosition, CheckCalculatedDestination, new Vector3Holder(desiredDestPosition));
            } // while
        } // if
    } // fun
}//AITaskAttackBerserk
