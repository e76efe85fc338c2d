/*
 * Pursuit subtype for intent-driven chasing; it adds nothing to AITaskPursuitBase beyond its type.
 */
using UnityEngine;

public abstract class AITaskIntentPursuitBase : AITaskPursuitBase
{
	//=========================================================================
    public AITaskIntentPursuitBase(Unit dgo, Vector3 startPoint, int weaponIndex) : base(dgo, startPoint, weaponIndex)
    {
    }
}
