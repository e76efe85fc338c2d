/*
 * Runs a strike that involves no aiming. SetComponents stores the components directly, without
 * base setup, and installs a strike shooter and a passive scanner. Only the physics step does
 * work, by running the shooter. The remaining methods forward ammo queries and configuration to
 * the shooter.
 */
using UnityEngine;

public class MissileStrikeWeaponController : WeaponController
{
	public MissileStrikeWeaponController()
	{
	}

	public override void SetComponents(GoComponentsContainer components)
	{
		ownerComponents = components;
		this.ReplaceShooterController<MissileStrikeShooterController>();
		this.ReplaceTargetScanner<PassiveTargetScanner>();
	}

	public override void FixedUpdate()
	{
		shooter.Process();
	}

	public override void PreFixedUpdate()
	{
	}

	public override void PostFixedUpdate()
	{
	}

	public override void Update()
	{
	}

	public bool HasAmmo()
	{
		// Assumes SetComponents has run, so the shooter is a MissileStrikeShooterController.
		return (shooter as MissileStrikeShooterController).HasAmmo();
	}

	public void SetProjectilePrefabNames(string[] prefabNames)
	{
		(shooter as MissileStrikeShooterController).SetProjectilePrefabNames(prefabNames);
	}

	/// <summary>
	/// The shift is passed straight to the shooter as its start-point offset.
	/// </summary>
	public void SetStartPointShift(Vector3 shift)
	{
		(shooter as MissileStrikeShooterController).SetStartPointShift(shift);
	}

	public void SetShooterScattering(ScatteringFieldWithObjectsCollection scattering)
	{
		(shooter as MissileStrikeShooterController).Scattering = scattering;
	}
}
