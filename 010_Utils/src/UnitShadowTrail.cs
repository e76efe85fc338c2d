using UnityEngine;

/// <summary>
/// Shadow Trail for armored devices
/// 
/// - a) Device is alive
/// - b) Device is visible
/// 
/// This script avoid terrain effect changing, but destroying
/// (dependentObject.IsVisible)
/// </summary>
public class UnitShadowTrail : UnitTrail
{
	/// <summary>
	/// Optional; defaults to this object's transform at start.
	/// </summary>
	public Transform TargetTransform;

	/// <summary>
	/// Observing game object
	/// </summary>
	private ObvoNexGameObject mySGO;
	
	/// <summary>
	/// true - if created trail should be destroyed
	/// </summary>
	private bool activeStatus;
	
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
		mySGO = gameObject.GetComponent<ObvoNexGameObject>();
		if (mySGO == null) {
			// Falls back to the owner found in parents; MyStart then requires one to exist.
			mySGO = GameObjectUtils.GetComponentFromParent<ObvoNexGameObject>( gameObject );
		}
		activeStatus = false;
		trailController = BattleControllers.GetTrailController();
		if (TargetTransform == null) {
			TargetTransform = gameObject.transform;
		}

		// Unlike the other trails, base.MyUpdate is not called, and the death subscription is
		// dropped after the first death.
		mySGO.DeadObserver.Subscribe( DeathUnit );
	}

	/// <summary>
	/// Deactivate trails after unit death
	/// </summary>
	private void DeathUnit(ObvoNexGameObject sgo)
	{
		mySGO.DeadObserver.UnSubscribe( DeathUnit );
		MyUpdate(); //force call check and create trail
	}
	
	/// <summary>
	/// Update myself
	/// </summary>
	public override void MyUpdate()
	{
		if (mySGO != null && trailController != null) {
			if (activeStatus) {
				if (IsGranted()) {
					activeStatus = trailController.UpdateOrientation(TrailController.TrailType.ShadowTrail, mySGO, this, TargetTransform.position, TargetTransform.rotation);
				} else {
					activeStatus = false;
					// Losing life or visibility abandons the shape so the controller can reclaim
					// it.
					trailController.AbandonTrail(TrailController.TrailType.ShadowTrail, mySGO);
				}
			} else {
				if (IsGranted()) {
					activeStatus = trailController.CaptureTrail(TrailController.TrailType.ShadowTrail, mySGO, this, TargetTransform.position, TargetTransform.rotation);
				}
			}
		}
	}

	/// <summary>
	/// Return TRUE if all conditions for trail remaining is granted
	/// </summary>
	public bool IsGranted()
	{
		// Both alive and visible are required to capture or keep a shadow trail.
		bool result = mySGO.IsAlive() && mySGO.IsVisible();
		return result;
	}
}
