/*
 * Plain pursuit for attack mode, starting from the owner's position at construction.
 */
using UnityEngine;

public class AITaskAttackPursuit : AITaskPursuitBase
{
    public AITaskAttackPursuit(Unit dgo, int weaponIndex)
        : base(dgo, dgo.GetSimulationPosition(), weaponIndex)
    { }
}//AITaskAttackPursuit
