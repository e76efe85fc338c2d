/*
 * Passes only the focusObject id, and only when its owner differs from ownerPlayerId; the object's
 * type is never checked.
 */
using UnityEngine;


public class FilterEnemyUnit : BaseFilterScript
{
    public override bool ProcessFilter(int ObjectId)
    {
        bool result = false; // true - if passed, false - if filtered
        if (GetOwnerPlayerId(ObjectId) != ownerPlayerId)
        {
            if (focusObject == ObjectId)
            {
                result = true;
            }
        }
        return result;
    }
}
