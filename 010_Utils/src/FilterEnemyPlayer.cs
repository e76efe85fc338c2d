/*
 * Passes any object whose owner differs from ownerPlayerId, with no type or distance check.
 */
using UnityEngine;


public class FilterEnemyPlayer : BaseFilterScript
{
    public override bool ProcessFilter(int ObjectId)
    {
        bool result = false; // true - if passed, false - if filtered
        if (GetOwnerPlayerId(ObjectId) != ownerPlayerId)
        {
            result = true;
        }
        return result;
    }
}
