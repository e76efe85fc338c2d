/*
 * Tilt controller for airborne units whose update hooks all do nothing.
 */
using UnityEngine;

public class AirTiltController : TiltController
{
	public AirTiltController() { }


	public override void Update()
	{
	}


	public override void PreFixedUpdate()
	{
	}


	public override void FixedUpdate()
	{
	}
}
