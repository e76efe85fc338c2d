/*
 * Captures targets instead of firing projectiles. Shooting animation is allowed only in the Fire
 * state, and each TryToShoot in Fire passes this shooter to the target's ProcessCapture.
 */
using UnityEngine;

public class CaptureShooterController : ShooterController
{
	public CaptureShooterController()
	{
	}

	public override void SetComponents(GoComponentsContainer ownerComponents)
	{
	}

	public override void StartFire(bool startFireImmediatly)
	{
		base.StartFire(startFireImmediatly);
	}
	
	public override void StopFire()
	{
		base.StopFire();
	}

	protected override bool TryToAnimateShooting(bool fireIsAllowed)
	{
		return state == ShooterState.Fire;
	}

	protected override bool TryToShoot()
	{
		bool result = false;

		if(state == ShooterState.Fire)
		{
			ObvoNexGameObject target = GetTarget();
			// Without a target, nothing is captured and the method returns false.
			if(target == null)
			{
				return result;
			}
			target.ProcessCapture(this);
			result = true;
		}

		return result;
	}
}
