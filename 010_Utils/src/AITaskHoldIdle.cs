/*
 * Idle task for units holding position. On target acquisition it pushes either an intent pursuit
 * or an ordinary pursuit. It keeps pointOfReturn so that Resume can walk the unit back after a
 * pursuit ends.
 */
using UnityEngine;

public class AITaskHoldIdle : AITaskIdleBase
{
	//=========================================================================
	public AITaskHoldIdle(Unit dgo) : base(dgo)
	{
	}

	protected Unit GetOwner()
	{
		return base.GetOwner() as Unit;
	}

	//=========================================================================
    public override void Pause()
    {
        base.Pause();

        Unit owner = GetOwner();
        // If the task now on top of the owner's stack is a hold move or a hold intent pursuit, the
        // return point is cleared so Resume will not walk back. Otherwise the current position is
        // saved.
        AITaskBase suspendedTask = owner.PeekMovementTask();
        bool hasAnotherTask = (suspendedTask is AITaskHoldMove || suspendedTask is AITaskHoldIntentPursuit);

        if (hasAnotherTask)
        {
            pointOfReturn = null;
        }
        else
        {
            pointOfReturn = owner.GetSimulationPosition();
        }
    }

	public override void Resume()
	{
		base.Resume();

		Unit owner = GetOwner();

        // With a saved point, the unit is ordered back to it. Otherwise its current position
        // becomes the new return point.
        if (pointOfReturn != null)
        {
            owner.MoveUnit(pointOfReturn.Value);
        }
        else
        {
            pointOfReturn = owner.GetSimulationPosition();
        }
	}

    //=========================================================================
    protected override void OnTargetAcquired(ObvoNexGameObject targetSeeker, int weaponIndex)
    {
        ITargetSeeker seeker = targetSeeker as ITargetSeeker;
        Unit owner = GetOwner();

        // Intent targets get an intent pursuit. Otherwise the return point is set to the current
        // position and passed as the pursuit's startPoint, which AITaskHoldPursuit uses to measure
        // its 30-unit leash.
        if (seeker.IsTargettingIntent(weaponIndex))
        {
            owner.PushMovementTask(AITaskFactory.AiTaskHoldIntentPursuit(owner, owner.GetSimulationPosition(), weaponIndex));
        }
        else
        {
            pointOfReturn = owner.GetSimulationPosition();
            owner.PushMovementTask(AITaskFactory.AiTaskHoldPursuit(owner, pointOfReturn.Value, weaponIndex));
        }
    }
}
