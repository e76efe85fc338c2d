/*
 * Passes units owned by ownerPlayerId; buildings and other players' objects are filtered out.
 */
using UnityEngine;


public class FilterOwnerPlayerUnits : BaseFilterScript
{
    public override bool ProcessFilter(int ObjectId)
    {
        bool result = false; // true - if passed, false - if filtered
        if (GetOwnerPlayerId(ObjectId) == ownerPlayerId)
        {
            result = IsUnit(ObjectId);
        }
        return result;
    }
}
