/*
 * Passes an object only when it is a unit whose owner differs from ownerPlayerId.
 */
using UnityEngine;


public class FilterAllEnemyUnits : BaseFilterScript
{
    public override bool ProcessFilter(int ObjectId)
    {
        bool result = false; // true - if passed, false - if filtered
        if (GetOwnerPlayerId(ObjectId) != ownerPlayerId)
        {
            result = IsUnit(ObjectId);
        }
        return result;
    }
}
