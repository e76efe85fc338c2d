/*
 * Filter that rejects every object: ProcessFilter always returns false.
 */
using UnityEngine;


public class FilterOwnerPlayer : BaseFilterScript
{
    public override bool ProcessFilter(int ObjectId)
    {
        return false;
    }
}
