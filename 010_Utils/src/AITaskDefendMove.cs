/*
 * Move task for defend mode that keeps heading to its destination whatever targets are acquired.
 */
using UnityEngine;

public class AITaskDefendMove : AITaskMoveBase
{
    public AITaskDefendMove(Unit dgo, Vector3 dest)
        : base(dgo, dest)
    { }
    //---------------------------------------------------------
	protected override void OnTargetAcquired(ObvoNexGameObject targetSeeker, int weaponIndex)
	{
        // Do nothing
	}
}//AITaskDefendMove
