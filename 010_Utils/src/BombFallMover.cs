/*
 * Free-fall mover with a gravity multiplier of 3 that pitches the falling object nose-down as it
 * drops. Its x rotation is interpolated linearly from 0 at the height where it was attached to
 * TargetAngle at the terrain's lowest point.
 */
using UnityEngine;

public class BombFallMover : FreeFallMover
{
	#region Constants
	
	protected const float GRAVITY_MULTIPLYER = 3.0f;
	protected const float DEFAULT_TARGET_ANGLE = 80.0f;
	
	#endregion
	
	private float startAngle;
	public float TargetAngle;

	private float startHeight;
	private float targetHeight;

	public BombFallMover()
		: base(BombFallMover.GRAVITY_MULTIPLYER)
	{
		TargetAngle = BombFallMover.DEFAULT_TARGET_ANGLE;
	}
	
	public override void Attach (GameObject targetObject)
	{
		base.Attach(targetObject);

		startAngle = 0.0f;

		Vector3 targetPosition = GetTargetTransform().position;
		startHeight = targetPosition.y;

		targetHeight = BattleControllers.GetTerrainController().GetTerrainBounds().min.y;
	}

	protected override void UpdatePhysics ()
	{
		base.UpdatePhysics ();
	}
	
	protected override void InterpolateMove ()
	{
		base.InterpolateMove ();

		Transform targetTransform = GetTargetTransform();

		float height = targetTransform.localPosition.y;

		// Fraction of the drop completed. For example, start 50, target 0 and height 25 give 0.5,
		// which with TargetAngle 80 gives a pitch of 40 degrees.
		float factor = (height - startHeight) / (targetHeight - startHeight);

		float angle = factor * (TargetAngle - startAngle) + startAngle;
		
		Vector3 rot = targetTransform.localEulerAngles;
		rot.x = angle;
		targetTransform.localEulerAngles = rot;
	}
}
