/*
 * A shooter whose SetComponents does nothing, not even the base setup.
 */
using UnityEngine;


public class NapalmStrikeShooterController : ShooterController {

	public override void SetComponents(GoComponentsContainer ownerComponents) {
	}
}
