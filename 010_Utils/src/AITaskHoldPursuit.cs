/// <summary>
/// Pursuit that gives up once the unit strays more than 30 units from where the pursuit began.
/// </summary>
public class AITaskHoldPursuit : AITaskPursuitBase
{
	// Constants.
	//=========================================================================
    private const float MAX_DISTANCE_FROM_START = 30.0f;
 

	//=========================================================================
    public AITaskHoldPursuit(Unit dgo, UnityEngine.Vector3 startPoint, int weaponIndex)
        : base(dgo, startPoint, weaponIndex)
    {
    }

    //=========================================================================
    public override void FixedUpdate()
    {
        // The distance check runs first so that this task is popped at most once per frame.
        Unit owner = GetOwner();

        if (UnityEngine.Vector3.Distance(startPoint, owner.GetSimulationPosition()) > MAX_DISTANCE_FROM_START)
        {
            owner.PopMovementTask();
            return;
        }

        base.FixedUpdate();
    }
}
