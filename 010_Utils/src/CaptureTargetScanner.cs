/*
 * Target scanner whose SetComponents is empty and skips the base version, binding no collider.
 */
using UnityEngine;


public class CaptureTargetScanner : TargetScanner {

	public CaptureTargetScanner():base() {
	}

	public override void SetComponents (GoComponentsContainer ownerComponents)
	{
	}
}
