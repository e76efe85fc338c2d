/*
 * Idle task for defend mode; acquired targets are ignored, so the owner stays where it is.
 */
using UnityEngine;

public class AITaskDefendIdle : AITaskIdleBase
{

    public AITaskDefendIdle(Unit dgo)
        : base(dgo)
    { }
	//---------------------------------------------------------
	protected override void OnTargetAcquired(ObvoNexGameObject targetSeeker, int weaponIndex)
	{
        // Do nothing
	}
}//AITaskDefendIdle
