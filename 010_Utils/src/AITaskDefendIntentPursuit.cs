/*
 * Intent pursuit for defend mode, constructed with a zero start point.
 */
using UnityEngine;

public class AITaskDefendIntentPursuit : AITaskIntentPursuitBase
{
    public AITaskDefendIntentPursuit(Unit dgo, int weaponIndex)
        : base(dgo, Vector3.zero, weaponIndex)
    { }
}//AITaskDefendIntentPursuit
