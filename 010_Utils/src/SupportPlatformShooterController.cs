/*
 * Runs a support platform weapon that heals through a drone instead of dealing damage: TryToShoot
 * only drives the drones, and shot animation is turned off. The drone comes from a pool reserved
 * in the constructor, is attached to a node under the weapon dummy and is then launched into the
 * world. While a live target exists, the drone flies to the target's dock when it is more than 10
 * units away and starts healing once its destination is reached. With no target, it flies back to
 * its node.
 */
using System.Collections.Generic;

using UnityEngine;

public class SupportPlatformShooterController : DronesShooterController
{
	const int MAX_DRONES_COUNT = 1;
	const float MIN_PURSUIT_DISTANCE = 10f;
	const string DRONE_ROOT_PREFIX = "Hiller_0";
	readonly List<SupportPlatformDrone> attachedDrones = new List<SupportPlatformDrone>();
	GameObject[] droneProjectileAnimators;

    public SupportPlatformShooterController()
    {
        BattleControllers.GetProjectilesController().ReservePoolForKey("supportPlatformDrone", "support_platform_drone");
    }

    /// <summary>
    /// Unlike the base stub, this auto-property keeps the value, so Assign and AttachDrones carry
    /// the drone speed.
    /// </summary>
    public override float ProjectileMaxVelocity { get; set; }

	public override void SetComponents(GoComponentsContainer ownerComponents) {
		base.SetComponents(ownerComponents);
		droneProjectileAnimators = new GameObject[MAX_DRONES_COUNT];
		for (int i = 0; i < droneProjectileAnimators.Length; i++) {
			// With WeaponIndex 0 and i 0, this looks up the prefix followed by 1.
			string droneName = DRONE_ROOT_PREFIX + (WeaponIndex + i + 1);
			droneProjectileAnimators[i] = GameObjectUtils.FindInChildren(ownerComponents.weaponsDummy[WeaponIndex], droneName, true);
		}
	}

	protected override bool TryToAnimateShooting (bool fireIsAllowed)
	{
		return false;
	}

	protected override bool TryToShoot() {
		ProcessDrones();
		return false;
	}

	/// <summary>
	/// Leaves the base state as it is and only re-aims the drones.
	/// </summary>
	public override void StopFire() {
		SelectDestinationForDrones();
	}

	#region attachment
	protected override void AttachDrones() {
        // Сохранить старую привязку дронов, если устройство не потеряло цель
        if (attachedDrones.Count == MAX_DRONES_COUNT)
            return;

		for (int i = 0; i < MAX_DRONES_COUNT; i++) {
			var drone = BattleControllers.GetProjectilesController().GetObjectForKey("supportPlatformDrone") as SupportPlatformDrone;
			// Each pooled drone takes its speed from ProjectileMaxVelocity and its heal repeat
			// time from ReloadTime.
			drone.MovementSpeed = ProjectileMaxVelocity;
			drone.HealRepeatTime = ReloadTime;
			drone.Attach (droneProjectileAnimators [i].transform);
			attachedDrones.Add (drone);
		}
	}

	protected override void LaunchDrones() {
		for (int i = 0; i < attachedDrones.Count; i++) {
			GameWorld.GetInstance().PlaceObject(attachedDrones [i].gameObject, null);
			attachedDrones [i].Launch (this);
		}
	}
	#endregion

	#region abilities
	protected void SendDrone(SupportPlatformDrone drone, Vector3 dest) {
		// Healing is stopped before the drone is sent to a new destination.
		if (drone.IsHealingStarted ()) {
			DebugExtension.Log("Stop healing before sending");
			drone.StopHealing();
		}
		drone.GetMover ().SetDestination (dest);
	}

	protected void SendDroneToTarget(SupportPlatformDrone drone) {
		if (!HasTarget ())
			return;

		var targetGo = GetTarget().gameObject;

		// The drone aims at the target's SupportDroneDock child; a target without one is skipped.
		targetGo = GameObjectUtils.FindInChildren(targetGo, "SupportDroneDock", true);
		if (targetGo == null) {
			return;
		}

		SendDrone (drone, targetGo.transform.position);
	}
	#endregion

	#region pursuit

	protected void SelectDestinationForDrones() {
		if (HasTarget()) {
			for (int i = 0; i < attachedDrones.Count; i++) {
				var d  = attachedDrones [i];
				// Measured in the XY plane: a drone 12 units away is sent to the target, one 8
				// units away keeps its current destination.
				float distance = MathUtils.DistanceInPlane(d.GetSimulationPosition (), GetTarget().GetSimulationPosition(), MathUtils.CartesianPlane.XY);
				if (distance > MIN_PURSUIT_DISTANCE) {
					SendDroneToTarget (d);
				}
			}
		} else {
			// With no target, drone i is sent back to node i.
			for (int i = 0; i < attachedDrones.Count; i++) {
				var d  = attachedDrones [i];
				SendDrone (d, droneProjectileAnimators[i].transform.position);
			}
		}
	}
	#endregion

	#region Homing

	protected override void CallForDrones() {
		for (int i = 0; i < attachedDrones.Count; i++) {
			var d = attachedDrones [i];
			SendDrone (d, droneProjectileAnimators[i].transform.position);
		}
		dsState = DroneShootState.WaitingForDrones;
	}

	protected override bool AreDronesReturned() {
		bool dronesReturned = true;
		// Stops at the first drone not yet home; a drone counts as home only if its mover reached
		// its destination and it is within 0.1 of its node. An empty list counts as returned.
		for (int i = 0; dronesReturned && i < attachedDrones.Count; i++) {
			float distance = Vector3.Distance (attachedDrones[i].GetSimulationPosition(), droneProjectileAnimators [i].transform.position);
			dronesReturned = attachedDrones [i].GetMover ().IsDestinationReached () && distance < 0.1f;
		}
		return dronesReturned;
	}

	#endregion

	#region local update

	protected override void PollDrones() {
		// A dead target is cleared on the owner, so the destination step below already sends the
		// drones home.
		if (HasTarget () && !GetTarget ().IsAlive ()) {
			GetOwner ().SetTarget (null);
		}

		SelectDestinationForDrones ();
		for (int i = 0; i < attachedDrones.Count; i++) {
			var d  = attachedDrones [i];
			
			// Healing starts only for an activated drone that has reached its destination while a
			// target still exists.
			if (d.GetMover().IsDestinationReached() && HasTarget() && d.IsActivated() && !d.IsHealingStarted()) {
				d.StartHealing ();
			}
		}
	}
	#endregion

	#region caprure
	protected override void CaptureDrones() {
		for (int i = 0; i < attachedDrones.Count; i++) {
			// Each drone is deactivated and re-attached to its own node.
			attachedDrones [i].Deactivate ();
			attachedDrones [i].Attach (droneProjectileAnimators[i].transform);
		}
	}

	public override void DetachDrones() {
		base.DetachDrones ();
		foreach (var drone in attachedDrones) {
			drone.Detach ();
		}
		// Emptying the list lets the next AttachDrones take fresh drones from the pool.
		attachedDrones.Clear ();
	}
	#endregion
}
