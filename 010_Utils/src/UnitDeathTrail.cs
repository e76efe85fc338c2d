using UnityEngine;

/// <summary>
/// Unit Death trail
/// </summary>
public class UnitDeathTrail : UnitTrail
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
	/// My transform object. Filled inside MyStart()
	/// </summary>
	private Transform myTransform;

	/// <summary>
	/// Pointer to trail controller
	/// </summary>
	private TrailController trailController;

	/// <summary>
	/// Init myself with Unit and own transform
	/// </summary>
	public override void MyStart()
	{
		base.MyStart();
		trailController = BattleControllers.GetTrailController();
		myUnit = gameObject.GetComponent<Unit>();
		activeStatus = false;
		myTransform = gameObject.transform;

		if (myUnit != null) {
			// Dying triggers an immediate update so the trail appears at once instead of next
			// frame.
			myUnit.DeadObserver.Subscribe( DeathUnit );
		}
	}

	/// <summary>
	/// Deactivate trails after unit death
	/// </summary>
	private void DeathUnit(ObvoNexGameObject sgo)
	{
		MyUpdate(); //force call check and create trail
	}

	/// <summary>
	/// Update myself
	/// </summary>
	public override void MyUpdate()
	{
		base.MyUpdate();

		if (myUnit != null && trailController != null) {
			// Armed only after the unit was seen alive, so a unit that starts dead leaves no
			// trail.
			if (activeStatus) {
				if (!myUnit.IsAlive()) {
					trailController.CaptureTrail( TrailController.TrailType.DeathTrail, myUnit, this, myTransform.position, myTransform.rotation );
					// Abandoned straight after capture so the mark stays where the unit died and
					// is never moved.
					trailController.AbandonTrail( TrailController.TrailType.DeathTrail, myUnit );
					activeStatus = false;
				}
			} else {
				if (myUnit.IsAlive()) {
					activeStatus = true;
				}
			}
		}
	}
}
