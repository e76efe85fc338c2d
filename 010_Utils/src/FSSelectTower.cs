/*
 * Filter that rejects every object: ProcessFilter always returns false.
 */
using UnityEngine;

public class FSSelectTower : BaseFilterScript
{
    override public bool ProcessFilter( int ObjectId )
    {
        return false;
    }
}
