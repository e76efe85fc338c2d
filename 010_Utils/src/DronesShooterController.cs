/*
 * Drives a drone-launching weapon through the DroneShootState machine. PrepareDrones attaches
 * drones and sets Ready. EmitDrones plays the emit clip and sets Emitting, and once that delay
 * runs out the drones are launched and the state becomes Emitted. CollectDrones plays the collect
 * clip and returns the state to Ready. ProcessDrones hands the current state to one overridable
 * handler, while Process only ticks the two animation delays. Nothing in this class moves the
 * state into WaitingForDrones, so a drone capture depends on another piece of code setting that
 * state.
 */
using System;
using UnityEngine;


public abstract class DronesShooterController : ShooterController {
	/// <summary>
	/// Offline means no drones are attached. Enable(false) throws in every other state.
	/// </summary>
	protected enum DroneShootState {
		Offline = -1,
		Ready,
		Emitting,	
		Emitted,
		WaitingForDrones,
		DronesAreBack,
		Collecting
	}

	/// <summary>
	/// Each delay is sized to its clip length and is ticked in Process. It is restarted only by
	/// EmitDrones or CollectDrones.
	/// </summary>
	protected FixedDelayProcessor emitAnimationDelay;
	protected FixedDelayProcessor collectAnimationDelay;

	protected string emitAnimationName = "Fire";
	protected string collectAnimationName = "Receive";

	/// <summary>
	/// Stays Offline until PrepareDrones runs and returns to it through DetachDrones.
	/// </summary>
	protected DroneShootState dsState = DroneShootState.Offline; 

	protected abstract void AttachDrones();
	protected abstract void LaunchDrones();
	protected abstract void CallForDrones();
	protected abstract bool AreDronesReturned();
	protected abstract void PollDrones();
	protected abstract void CaptureDrones();

	public override void SetComponents(GoComponentsContainer ownerComponents) {
		base.SetComponents(ownerComponents);
		// The animation is looked up on the weapon dummy first and then on the weapon base; if it
		// is found on neither, the delays are created with zero length.
		shooterAnimation = ownerComponents.weaponsDummy[WeaponIndex].GetComponentInChildren<Animation>();
		if (shooterAnimation == null) {
			shooterAnimation = ownerComponents.weaponBasesDummy[WeaponIndex].GetComponentInChildren<Animation>();
		}
		emitAnimationDelay = new FixedDelayProcessor (shooterAnimation != null ? shooterAnimation [emitAnimationName].length : 0f);
		collectAnimationDelay = new FixedDelayProcessor (shooterAnimation != null ? shooterAnimation [collectAnimationName].length : 0f);
	}

	public override void Process() {
		base.Process ();
		emitAnimationDelay.FixedUpdate();
		collectAnimationDelay.FixedUpdate();
	}

	public override void Enable(bool value, bool animated = true) {
		// Enabling is always allowed. Disabling needs DetachDrones to have run first, because any
		// state but Offline throws here.
		if (!value && dsState != DroneShootState.Offline) {
			throw new Exception("Unable to disable shooter while drones are released");
		}
		base.Enable (value, animated);
	}

	public void RequestDronesReturn() {
		CallForDrones ();
	}

	public void EmitDrones() {
		if (shooterAnimation != null) {
			emitAnimationDelay.Reset();
			shooterAnimation.Play (emitAnimationName);
		}
		// The state is set even without an animation; ProcessEmitting then launches on its next
		// call.
		dsState = DroneShootState.Emitting;
	}

	public bool AreDronesEmitted() {
		// WaitingForDrones still counts as emitted. Emitting does not, because the launch has not
		// happened yet.
		return dsState == DroneShootState.Emitted || dsState == DroneShootState.WaitingForDrones;
	}

	public void CollectDrones() {
		if (shooterAnimation != null) {
			collectAnimationDelay.Reset();
			shooterAnimation.Play (collectAnimationName);
		}
		dsState = DroneShootState.Collecting;	
	}

	public bool AreDronesCollected() {
		// Also true right after PrepareDrones, before any emission.
		return dsState == DroneShootState.Ready;
	}

	public bool AreDronesBack() {
		return dsState == DroneShootState.DronesAreBack;
	}

	public virtual void DetachDrones() {
		dsState = DroneShootState.Offline;
	}

	public virtual void PrepareDrones() {
		AttachDrones ();
		dsState = DroneShootState.Ready;
	}

	protected virtual void ProcessDrones() {
		switch (dsState) {
		case DroneShootState.Offline:
			ProcessOffline();
			break;
		case DroneShootState.Ready:
			ProcessReady();
			break;
		case DroneShootState.Emitting:
			ProcessEmitting();
			break;
		case DroneShootState.Emitted:
			ProcessEmitted();
			break;
		case DroneShootState.WaitingForDrones:
			ProcessWaitingForDrones();
			break;
		case DroneShootState.DronesAreBack:
			ProcessDronesAreBack();
			break;
		case DroneShootState.Collecting:
			ProcessCollecting();
			break;
		}
	}

	protected virtual void ProcessOffline() {
	}

	protected virtual void ProcessReady() {
	}

	protected virtual void ProcessEmitting() {
		// A null animation counts as finished at once.
		if (shooterAnimation == null || emitAnimationDelay.Check(false)) {
			
			if (shooterAnimation != null) {
			AnimationState state = shooterAnimation [emitAnimationName];
			
			// Poses the model at the clip's last frame. Enabling the state, setting normalizedTime
			// to 1 and sampling applies the end pose, and disabling it again stops the clip from
			// playing on.
			state.enabled = true;
			state.normalizedTime = 1.0f; 
			shooterAnimation.Sample ();
			state.enabled = false;
			}
			LaunchDrones ();
			dsState = DroneShootState.Emitted;
		}
	}

	protected virtual void ProcessEmitted() {
		PollDrones();
	}

	protected virtual void ProcessWaitingForDrones() {
		// Checked on every pass through this state. CaptureDrones runs once, and then the state
		// waits in DronesAreBack until CollectDrones is called.
		if (AreDronesReturned()) {
			CaptureDrones();
			dsState = DroneShootState.DronesAreBack;
		}
	}

	protected virtual void ProcessDronesAreBack() {
	}

	protected virtual void ProcessCollecting() {
		if (shooterAnimation == null || collectAnimationDelay.Check(false)) {
			
			if (shooterAnimation != null) {
			AnimationState state = shooterAnimation [collectAnimationName];
			
			state.enabled = true;
			state.normalizedTime = 1.0f; 
			shooterAnimation.Sample ();
			state.enabled = false;
			
			}
			// Back in Ready, so EmitDrones can start another cycle.
			dsState = DroneShootState.Ready;
		}
	}
}
