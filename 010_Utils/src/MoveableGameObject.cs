/*
 * Gives a game object a swappable movement strategy. A Mover built by MoverFactory handles motion,
 * is ticked from each update phase only while the object is Active, and supplies the simulation
 * position and rotation. ReplaceMover moves the previous mover's destination and listeners onto
 * the new one. It also re-raises the mover's reached-destination event with this object as the
 * argument.
 */
using UnityEngine;

/// Object, which can be moved or changed own position
public abstract class MoveableGameObject : ObvoNexGameObject
{
	protected Mover moverController;
	protected readonly Observer<MoveableGameObject> destinationReachedObserver =
		new Observer<MoveableGameObject>();

	public Observer<MoveableGameObject> DestinationReachedObserver
	{
		get
		{
			return destinationReachedObserver;
		}
	}
	
	protected override void CommonInit()
	{
		base.CommonInit();
		// Installs a DoNothingMover during every CommonInit, so moverController is non-null before
		// any update or simulation-position call.
		ReplaceMover<DoNothingMover>();
	}
	
	protected void ReplaceMover<TMoverType>() where TMoverType : Mover
	{
		Vector3? destination = null;
		Mover oldMover = moverController;
		if (oldMover != null)
		{
			oldMover.Detach();
			destination = oldMover.GetDestination();
			// Removes this object's handler from the old mover; it is added again on the new mover
			// at the end, leaving one subscription.
			oldMover.DestinationReachedObserver.UnSubscribe(OnMoverDone);
		}

		moverController = MoverFactory.CreateWithType(typeof(TMoverType));
		if (oldMover != null)
		{
			// Hands the old mover's observer to Assign so listeners registered on it stay attached
			// after the swap.
			moverController.DestinationReachedObserver.Assign(oldMover.DestinationReachedObserver);
		}
		moverController.Attach(components.own);
		// The destination is null when there was no previous mover, so a first mover starts
		// without a target.
		moverController.SetDestination(destination);
		moverController.DestinationReachedObserver.Subscribe(OnMoverDone);
	}

	public Mover GetMover()
	{
		return moverController;
	}

	public override void MyUpdate()
	{
		base.MyUpdate();
		if (State == ObjectState.Active)
		{
			moverController.Update();
		}
	}

	public override void PreFixedUpdate()
	{
		base.PreFixedUpdate();
		if (State == ObjectState.Active)
		{
			moverController.PreFixedUpdate();
		}
	}

	public override void MyFixedUpdate()
	{
		base.MyFixedUpdate();
		if (State == ObjectState.Active)
		{
			moverController.FixedUpdate();
		}
	}

	public override void PostFixedUpdate()
	{
		base.PostFixedUpdate();
		if (State == ObjectState.Active)
		{
			moverController.PostFixedUpdate();
		}
	}

	protected virtual void OnMoverDone()
	{
		destinationReachedObserver.RaiseEvent(this);
	}
	
	public override Vector3 GetSimulationPosition()
	{
		return moverController.GetSimulationPosition();
	}

	public override Quaternion GetSimulationRotation()
	{
		return moverController.GetSimulationRotation();
	}
}
