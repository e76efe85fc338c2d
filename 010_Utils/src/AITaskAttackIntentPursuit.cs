/*
 * Intent pursuit for attack mode whose start point is the owner's simulation position at
 * construction.
 */
using UnityEngine;

public class AITaskAttackIntentPursuit : AITaskIntentPursuitBase
{
    public AITaskAttackIntentPursuit(Unit dgo, int weaponIndex)
        : base(dgo, dgo.GetSimulationPosition(), weaponIndex)
    { }
}//AITaskAttackIntentPursuit
