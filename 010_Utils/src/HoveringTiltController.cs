/*
 * Adds ground-following tilt on top of winged banking: after the base class banks the tilt root,
 * the root is turned and shifted onto the terrain plane, but without the yaw correction the plain
 * terrain controller applies.
 */
using UnityEngine;

public class HoveringTiltController : WingedTiltController
{
	public HoveringTiltController() { }


	public override void Update()
	{
		if (!ApplicationSettings.AllowUnitTilting)
			return;

		base.Update();

		if (ownerComponents.rootTf == null)
			return;

		if (!GetOwner().IsVisible())
			return;

		Plane positionPlane = GetPositionPlane();
		RotateTowardsPlaneNormal(ref positionPlane);
		AlignWithPlane(ref positionPlane);
	}


	public override void PreFixedUpdate()
	{
		if (!ApplicationSettings.AllowUnitTilting)
			return;

		base.PreFixedUpdate();

		if (ownerComponents.rootTf == null)
			return;

		Plane positionPlane = GetPositionPlane();
		RotateTowardsPlaneNormal(ref positionPlane);
		AlignWithPlane(ref positionPlane);
	}


	public override void FixedUpdate()
	{
		base.FixedUpdate();
	}
}
