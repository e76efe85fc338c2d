/*
 * Bomber scanner whose FixedUpdate does nothing and whose target is never reported as lost by
 * distance.
 */
using UnityEngine;

public class BomberTargetScanner : TargetScanner
{
	public BomberTargetScanner()
	{
	}

	public override bool TargetCanBeLostByDistance {
		get {return false;}
		set{ base.TargetCanBeLostByDistance = value;}
	}

	public override void FixedUpdate () {
	}
}
