/*
 * Fires once per pass of a fighter unit. Reload arms it in Prepare. The first physics step with a
 * target records the simulated height and moves to ReadyTofire. A later step fires when the
 * simulated height has risen since the previous step and the object height is at or below
 * MaximalHeightToShootAt. Firing then clears the target and moves to Fired, and no further shot
 * happens until Reload.
 */
using UnityEngine;

public class FighterWeaponController : WeaponController
{
	private enum FighterWCMode
	{
		Off = 0,
		Prepare = 1,
		ReadyTofire = 2,
		Fired = 3
	}

	private FighterWCMode fighterMode;

	private float lastHeight;

	public float MaximalHeightToShootAt
	{
		private get;
		set;
	}

	public float MaximalDistanceToTargetToShootAt
	{
		private get;
		set;
	}

	public FighterWeaponController()
	{
	}

	protected FighterShooterController GetShooterController()
	{
		return shooter as FighterShooterController;
	}

	public new FighterUnit GetOwner()
	{
		return base.GetOwner() as FighterUnit;
	}

	public override void SetComponents(GoComponentsContainer components)
	{
		base.SetComponents(components);
		this.ReplaceShooterController<FighterShooterController>();
	}

	public override void Update()
	{
	}

	public override void PreFixedUpdate()
	{
	}

	public override void PostFixedUpdate()
	{
	}

	public override void FixedUpdate()
	{
		FighterUnit owner = GetOwner();
		if (HasTarget(true))
		{
			// Two height sources: the height limit is checked on GetObjectPosition, while the
			// climb is detected from GetSimulationPosition.
			float y = owner.GetObjectPosition().y;
			float num = MathUtils.DistanceInPlane(owner.GetSimulationPosition(), GetTarget().GetSimulationPosition());
			bool flag = false;
			if (fighterMode == FighterWCMode.ReadyTofire)
			{
				float y2 = owner.GetSimulationPosition().y;
				// Climbing is detected step to step. For example, a last height of 20 and a
				// current height of 21 sets the flag.
				if (y2 > lastHeight)
				{
					flag = true;
				}
				lastHeight = y2;
			}
			else if (fighterMode == FighterWCMode.Prepare)
			{
				lastHeight = owner.GetSimulationPosition().y;
				fighterMode = FighterWCMode.ReadyTofire;
			}
			if (y <= MaximalHeightToShootAt && flag)
			{
				fighterMode = FighterWCMode.Fired;
				StartFire();
				SetTarget(null);
			}
		}
	}

	public void Reload()
	{
		GetShooterController().Reload();
		// This rearms the pass. Resetting lastHeight to 0 is harmless, because Prepare overwrites
		// it before it is compared.
		fighterMode = FighterWCMode.Prepare;
		lastHeight = 0f;
	}

	public void EmptyLoad()
	{
		GetShooterController().EmptyLoad();
	}
}
