using UnityEngine;

/// <summary>
/// Moving trail from UNIT
/// </summary>
public class UnitMoveTrail : UnitTrail
{
	/// <summary>
	/// Observing unit
	/// </summary>
	private Unit myUnit;

	/// <summary>
	/// true - if created trail should be destroyed
	/// </summary>
	private bool activeStatus;

	/// <summary>
	/// Pointer to trail controller
	/// </summary>
	private TrailController trailController;

	/// <summary>
	/// My transform object. Filled inside MyStart()
	/// </summary>
	private Transform myTransform;

	/// <summary>
	/// Init myself with Unit and own transform
	/// </summary>
	public override void MyStart()
	{
		base.MyStart();
		myUnit = gameObject.GetComponent<Unit>();
		activeStatus = false;
		trailController = BattleControllers.GetTrailController();
		myTransform = gameObject.transform;
	}

	/// <summary>
	/// Deactivate (freeze) trails
	/// All the existing trails will be abandoned
	/// </summary>
	private void FreezeMoveTrail()
	{
		if (activeStatus) {
			activeStatus = false;
			// Abandoning releases the shape from this unit so a new one is captured next time.
			trailController.AbandonTrail( TrailController.TrailType.UnitTrail, myUnit );
		}
	}

	/// <summary>
	/// Activate trails after unit unfreeze
	/// </summary>
	private void UnfreezeMoveTrail()
	{
	}

	/// <summary>
	/// Update myself
	/// </summary>
	public override void MyUpdate()
	{
		base.MyUpdate();
		if (myUnit != null && trailController != null) {
			if (activeStatus) {
				if (myUnit.IsAlive() && myUnit.IsVisible()) {
					// If no matching shape is found, for example after recycling, the next frame
					// captures a new one.
					activeStatus = trailController.UpdateOrientation(TrailController.TrailType.UnitTrail, myUnit, this, myTransform.position, myTransform.rotation);
				} else {
					// The shape is not abandoned here, so it keeps its owner until the controller
					// recycles it.
					activeStatus = false;
				}
			} else {
				if (myUnit.IsAlive() && myUnit.IsVisible()) {
					activeStatus = trailController.CaptureTrail(TrailController.TrailType.UnitTrail, myUnit, this, myTransform.position, myTransform.rotation);
				}
			}
		}
	}
}
