/*
 * Passes units owned by another player that lie within ZoneRadius of touchVector3; distance is
 * tested first, then ownership, then type.
 */
using UnityEngine;


public class FilterEnemyPlayerUnitsInZone : BaseFilterScript
{
    public float ZoneRadius;

    public override bool ProcessFilter(int ObjectId)
    {
        Vector3 point = GetObjectPosition(ObjectId);
        bool result = false; // true - if passed, false - if filtered
        // Inclusive bound: an object exactly ZoneRadius away still passes.
        if (Vector3.Distance(point, touchVector3) <= ZoneRadius)
        {
            if (GetOwnerPlayerId(ObjectId) != ownerPlayerId)
            {
                result = IsUnit(ObjectId);
            }
        }
        return result;
    }
}
