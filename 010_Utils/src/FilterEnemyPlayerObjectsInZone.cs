/*
 * Passes any object within ZoneRadius of touchVector3, the bound included, whose owner differs
 * from ownerPlayerId, whatever its type.
 */
using UnityEngine;


public class FilterEnemyPlayerObjectsInZone : BaseFilterScript
{
    public float ZoneRadius;

    public override bool ProcessFilter(int ObjectId)
    {
        Vector3 point = GetObjectPosition(ObjectId);
        bool result = false; // true - if passed, false - if filtered
        if (Vector3.Distance(point, touchVector3) <= ZoneRadius)
        {
            result = GetOwnerPlayerId(ObjectId) != ownerPlayerId;
        }
        return result;
    }
}
