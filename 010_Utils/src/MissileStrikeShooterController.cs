/*
 * Runs a one-round missile strike around the owner. SetProjectilePrefabNames reserves one pool per
 * prefab and must run before StartFire. StartFire draws MaxShootsInRound missiles with random
 * prefabs, and each one starts above a scattering grid point and heads to that point. Process then
 * fires one missile per reload interval. When the list is empty the state becomes Disabled, which
 * frees any leftovers and deals the owner damage equal to its full health.
 */
using System.Collections.Generic;
using UnityEngine;


public class MissileStrikeShooterController : ShooterController {
	private static readonly string projectileNamePrefix = "MissileStrikeProjectile";
	
	private enum InternalState {
		/// <summary>
		/// DisabledOnCreate differs from Disabled only in that reaching it deals no damage to the
		/// owner.
		/// </summary>
		DisabledOnCreate = 0,
		Disabled,
		StartShooting,
		ContinueShooting,
		Reloading
	}

	/// <summary>
	/// Null outside a round: it is created in SwitchToStartShooting and cleared when the strike is
	/// disabled.
	/// </summary>
	private FixedDelayProcessor reloadTimer;
	private string[] projectilePrefabNames;
	private Vector3 startPointShift;
	private MissileStrikeShooterController.InternalState msState;
	private List<MissileStrikeProjectile> projectiles = new List<MissileStrikeProjectile>();

	private int maxShootsInRound;

	public ScatteringFieldWithObjectsCollection Scattering {
		get;
		set;
	}

	public override int MaxShootsInRound {
		get { return maxShootsInRound; }
		set { maxShootsInRound = value; }
	}

	public override void SetComponents(GoComponentsContainer ownerComponents) {
		SwitchToDisabledOnCreate();
	}

	public override void Process() {
		// The timer is ticked without a null check, so Process needs StartFire to have run first.
		reloadTimer.FixedUpdate();
		ProcessState();
	}

	public override void StartFire(bool startFireImmediatly) {
		SwitchToStartShooting();
	}
	
	public override void StopFire() {
		// Unless the state is already Disabled, this ends the strike and destroys the owner, even
		// if the state is DisabledOnCreate.
		if (msState != InternalState.Disabled) {
			SwitchToDisabled();
		}
	}

	public bool HasAmmo() {
		// Also true in DisabledOnCreate, before any round has started.
		return msState != InternalState.Disabled;
	}

	public void SetProjectilePrefabNames(string[] prefabNames) {
		projectilePrefabNames = prefabNames;
		for (int i = 0, iSize = projectilePrefabNames.Length; i < iSize; ++i) {	
			// Pool keys are the prefix plus the array index. With 3 names the keys end in 0, 1 and
			// 2, matching the range of GenerateProjectilePrefabIndex.
			string poolName = projectileNamePrefix + i.ToString();
			string resourceName = projectilePrefabNames[i];
			BattleControllers.GetProjectilesController().ReservePoolForKey(poolName, resourceName);
		}
	}

	public void SetStartPointShift(Vector3 shift) {
		startPointShift = shift;
	}

	private void ProcessState() {
		switch (msState) {
			case MissileStrikeShooterController.InternalState.DisabledOnCreate: {
				ProcessDisabledOnCreate();
				break;
			}
			case MissileStrikeShooterController.InternalState.Disabled: {
				ProcessDisabled();
				break;
			}
			case MissileStrikeShooterController.InternalState.StartShooting: {
				ProcessStartShooting();
				break;
			}
			case MissileStrikeShooterController.InternalState.ContinueShooting: {
				ProcessContinueShooting();
				break;
			}
			case MissileStrikeShooterController.InternalState.Reloading: {
				ProcessReloading();
				break;
			}
		}
	}

	private void ProcessDisabledOnCreate() {
	}

	private void ProcessDisabled() {
	}

	private void ProcessStartShooting() {
		// Fires on the first tick after StartFire. If MaxShootsInRound is 0, the strike disables
		// at once.
		if (projectiles.Count == 0) {
			SwitchToDisabled();
			return;
		}

		// With MaxShootsInRound 3, the sequence is shot, reload, shot, reload, shot, reload. After
		// the last reload ContinueShooting finds the list empty and disables, so the owner dies
		// one interval after the last shot.
		ShootProjectile();
		SwitchToReloading();
	}

	private void ProcessContinueShooting() {
		if (projectiles.Count <= 0) {
			SwitchToDisabled();
			return;
		}
			
		ShootProjectile();
		SwitchToReloading();
	}

	private void ProcessReloading() {
		if (reloadTimer.Check(false)) {
			SwitchToContinueShooting();
		}
	}

	private void SwitchToDisabledOnCreate() {
		msState = InternalState.DisabledOnCreate;
		reloadTimer = null;
		FreeProjectiles();
	}

	private void SwitchToDisabled() {
		msState = InternalState.Disabled;
		reloadTimer = null;
		FreeProjectiles();
		ObvoNexGameObject owner = GetOwner().GetOwner();
		// Damage equal to the owner's maximum health is dealt with no source.
		owner.TakeDamage(owner.MaxHealth, null, null);
	}

	private void SwitchToStartShooting() {
		msState = InternalState.StartShooting;
		// Each round gets a new timer built from the current ReloadTime.
		reloadTimer = new FixedDelayProcessor(ReloadTime);
		PrepareProjectiles();
	}

	private void SwitchToContinueShooting() {
		msState = InternalState.ContinueShooting;
	}

	private void SwitchToReloading() {
		msState = InternalState.Reloading;
		reloadTimer.Reset();
	}

	private void ShootProjectile() {
		// Missiles fire in the order they were prepared, always from the front of the list.
		MissileStrikeProjectile proj = projectiles[0];
		GameWorld.GetInstance().PlaceObject(proj.gameObject, null);
		proj.SetOwnCardId(ownCardId);
		proj.Launch(this);
		projectiles.RemoveAt(0);
	}

	private void PrepareProjectiles() {
		for (int i = 0; i < MaxShootsInRound; ++i) {
			string projectilePoolName = projectileNamePrefix + GenerateProjectilePrefabIndex();
			MissileStrikeProjectile proj = BattleControllers.GetProjectilesController().
				GetObjectForKey(projectilePoolName) as MissileStrikeProjectile;
			// Missiles wait attached to the owner's transform until ShootProjectile places each
			// one in the world.
			proj.Attach(GetOwner().GetOwner().components.ownTf);
			int scatteringIndex = Scattering.GetNextIndex();
			proj.SetObjectPosition(GetStartPositionFromGrid(scatteringIndex));
			proj.SetDestination(GetDestinationPositionFromGrid(scatteringIndex));
			proj.BattleLayerMask = GetOwner().GetReachableBattleLayerMask();
			projectiles.Add(proj);
		}
	}

	private void FreeProjectiles() {
		foreach (MissileStrikeProjectile proj in projectiles) {
			proj.Detach();
		}
		projectiles.Clear();
	}

	private int GenerateProjectilePrefabIndex() {
		// Unity's integer Random.Range excludes the maximum, so the result is a valid index into
		// the prefab names.
		return Random.Range(0, projectilePrefabNames.Length);
	}

	private Vector3 GetStartPositionFromGrid(int positionIndex) {
		Vector3 result = Scattering.GetPointByIndex(positionIndex, GetOwner().GetOwner().GetObjectPosition(), Vector3.zero) + startPointShift;
		return result;
	}

	private Vector3 GetDestinationPositionFromGrid(int positionIndex) {
		// The destination is the grid point itself, and the start is that point plus the shift.
		// With a shift of (0, 50, 0), a missile starts 50 units above its point and flies down to
		// it.
		Vector3 startPosition = GetStartPositionFromGrid(positionIndex) - startPointShift;
		return startPosition;
	}
}
