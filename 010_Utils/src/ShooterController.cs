/*
 * Drives one weapon's firing cycle through a state machine in which only Idle and Fire count as
 * enabled. Each fixed step the caller runs Process, which advances the reload keeper and the
 * animation delays, and in Fire with a live target calls TryToShoot to damage the target.
 * PostProcess then moves the activation and deactivation transitions forward. Dealing damage sets
 * NowShooted, and AnimateShooting consumes that flag to play the fire visuals, the sound and the
 * hit markers. Owner and target are held by weak references, so either may read as null once
 * collected.
 */
using System;
using UnityEngine;

public class ShooterController
{
	/// <summary>
	/// Raised in TryToAnimateShooting each time fire visuals start.
	/// </summary>
	readonly protected Observer shootVisualsStartedObserver = new Observer();
	
	public Observer ShootVisualsStartedObserver { get { return shootVisualsStartedObserver; } }
	
	/// <summary>
	/// Starts null, so SetOwner has to run before GetOwner or GetDamageModificator.
	/// </summary>
	private System.WeakReference ownerRef;
	protected System.WeakReference targetRef;
	
	protected Animation shooterAnimation;
	protected AtlasAnimationController shooterAtlasAnimation;
	
	protected string activationAnimationClipName = "Activation";
	protected string deactivationAnimationClipName = "Deactivation";

	protected float damage;
	protected float accuracy;

	public AudioEventsController AC;
	
	/// <summary>
	/// Set by TryToShoot when damage is non-zero and cleared by TryToAnimateShooting when the
	/// visuals play, so each hit animates once.
	/// </summary>
	public bool NowShooted { get; private set; }
	
	/// <summary>
	/// Имя карточки, которая создала данный WeaponController (используется для учета урона в статистике)
	/// </summary>
	protected string ownCardId = null;
	
	public string[] hitMarkerPrefabsNames;
	public string[] HitMarkerPrefabsNames {
		get { return hitMarkerPrefabsNames; }
		// Assigning names asks the hit marker allocator to prepare each one; a null array prepares
		// nothing.
		set {
			hitMarkerPrefabsNames = value;
			if (hitMarkerPrefabsNames != null) {
				foreach (string name in hitMarkerPrefabsNames) {
					BattleControllers.GetHitMarkersAllocator().PrepareHitMarkers(name);
				}
			}
		}
	}

	public WeaponController GetOwner() {
		return ownerRef.Target as WeaponController;
	}
	
	public void SetOwner(WeaponController value) {
		ownerRef = new System.WeakReference(value);
	}
	
	public float GetDamageModificator() {
		// Stays 1 when the owner weak reference no longer holds a WeaponController.
		float modificator = 1.0f;
		
		WeaponController owner = GetOwner();
		if (owner != null) {
			modificator = owner.GetDamageModificator();
		}
		return modificator;
	}
		
	public ShooterController()
	{
		// Starting in Idle makes the shooter enabled from construction.
		state = ShooterState.Idle;
		cr = new DelayKeeperEx();
	}
	
	public virtual void SetComponents(GoComponentsContainer ownerComponents) {
		// WeaponIndex must be set first; the weapon is searched before its base, and a delay is
		// built only if its clip exists.
		shooterAnimation = ownerComponents.weapons[WeaponIndex].GetComponentInChildren<Animation>();
		if (shooterAnimation == null) {
			shooterAnimation = ownerComponents.weaponBases[WeaponIndex].GetComponentInChildren<Animation>();
		}
		
		if ((shooterAnimation != null) && (shooterAnimation[activationAnimationClipName] != null)) {
			// The delay lasts exactly one clip length, so PostProcess leaves the transition when
			// the clip has finished.
			activationAnimationDelay = new FixedDelayProcessor(shooterAnimation[activationAnimationClipName].length);
		}
		
		if ((shooterAnimation != null) && (shooterAnimation[deactivationAnimationClipName] != null)) {
			deactivationAnimationDelay = new FixedDelayProcessor(shooterAnimation[deactivationAnimationClipName].length);
		}

		shooterAtlasAnimation = ownerComponents.weapons[WeaponIndex].GetComponentInChildren<AtlasAnimationController>();
		if (shooterAtlasAnimation == null) {
			shooterAtlasAnimation = ownerComponents.weaponBases[WeaponIndex].GetComponentInChildren<AtlasAnimationController>();
		}
	}
	
	public virtual void Assign(ShooterController src) {
		if (src != null) {
			ReloadTime = src.ReloadTime;
			Damage = src.Damage;
			state = src.state;
			// The projectile and round setters are empty in this class, so those values only carry
			// over in subclasses that override them.
			ProjectileAcceleration = src.ProjectileAcceleration;
			ProjectileMaxVelocity = src.ProjectileMaxVelocity;
			MaxShootsInRound = src.MaxShootsInRound;
		}
	}
	
	public float ReloadTime {
		get { return cr.Interval; }
		set { cr.Interval = value; }
	}

	public float Damage {
		get { return damage; }
		set { damage = value; }
	}
	
	public string OwnCardId {
		get { return ownCardId; }
		set { ownCardId = value; }
	}

	protected enum ShooterState {
		Idle,
		Fire,
		Disabled,
		TransitionDisabling,
		TransitionEnabling,
		StartTransitionDisabling,
		StartTransitionEnabling
	}
	
	public int WeaponIndex {
		get;
		set;
	}

	/// <summary>
	/// Reload keeper whose Interval is ReloadTime; the count returned by its Check multiplies each
	/// shot's damage.
	/// </summary>
	protected DelayKeeperEx cr;
	
	protected FixedDelayProcessor activationAnimationDelay;
	protected FixedDelayProcessor deactivationAnimationDelay;

	public virtual float ProjectileAcceleration {
		get { return 0.0f; }
		set {}
	}
	
	public virtual float ProjectileMaxVelocity {
		get { return 0.0f; }
		set {}
	}
	
	public virtual float DelayBetweenShootsInRound {
		get { return 0.0f; }
		set {}
	}
	
	public virtual int MaxShootsInRound {
		get { return 1; }
		set {}
	}

    public virtual ObvoNexGameObject GetTarget()
    {
		ObvoNexGameObject target = null;
		if (targetRef != null) {
			target = targetRef.Target as ObvoNexGameObject;
		}
        return target;
    }

    public virtual void SetTarget(ObvoNexGameObject target, bool forceSet = false)
    {
		// A null target clears the reference; HasTarget then reports false.
		if (target == null) 
        {
			targetRef = null;
        }
        else {
            targetRef = new System.WeakReference(target);
        }
		
		// Changing the target while enabled drops Fire back to Idle, so no damage is dealt until
		// StartFire runs again.
		if (Enabled) {
			state = ShooterState.Idle;
		}
	}
	
	public virtual bool HasTarget() {
		return GetTarget() != null;
	}
	
	
	protected ShooterState state;
	
	public virtual void StartFire(bool startFireImmediatly) {
		if (!Enabled) {
			return;
		}
		
		state = ShooterState.Fire;
		
		if (startFireImmediatly) {
			// When the keeper reports a positive count it is reset before the immediate
			// TryToShoot.
			if (cr.Check() > 0) {
				cr.Reset(true);
			}
			
			TryToShoot();			
		}
	}

    public virtual void StopFire()
    {
		if (!Enabled) {
			return;
		}
		
		state = ShooterState.Idle;
    }
	
	
	public void AnimateShooting(bool fireIsAllowed) {
		if (!Enabled) {
			return;
		}
		
		TryToAnimateShooting(fireIsAllowed);
	}
	
    public virtual void Process() 
    {
		// The keeper advances by the fixed step before TryToShoot reads it, and cr.Check(true) is
		// called only after the shot.
		cr.Update(Time.fixedDeltaTime);

		if (activationAnimationDelay != null) {
			activationAnimationDelay.FixedUpdate();
		}
		
		if (deactivationAnimationDelay != null) {
			deactivationAnimationDelay.FixedUpdate();
		}
		
		if (Enabled) {
			TryToShoot();
		}

		cr.Check(true);
    }
	
	public virtual void PostProcess() 
	{
		// The Start states play their clip and reset its delay, then wait in the matching
		// transition state; these branches need the animation and delays built in SetComponents.
		switch (state) {
		case ShooterState.StartTransitionEnabling:
			shooterAnimation.Play(activationAnimationClipName);
			activationAnimationDelay.Reset();
			state = ShooterState.TransitionEnabling;
			break;
			
		case ShooterState.StartTransitionDisabling:
			shooterAnimation.Play(deactivationAnimationClipName);
			deactivationAnimationDelay.Reset();
			state = ShooterState.TransitionDisabling;
			break;
			
		case ShooterState.TransitionEnabling:
			if (activationAnimationDelay.Check()) {
				state = ShooterState.Idle;
			}
			break;

		case ShooterState.TransitionDisabling:
			if (deactivationAnimationDelay.Check()) {
				state = ShooterState.Disabled;
			}
			break;
		}
	}
	
	
	protected virtual bool TryToAnimateShooting(bool fireIsAllowed) {
		bool res = false;
		// Nothing happens unless a shot has dealt damage since the last visuals.
		if (NowShooted) {
	        if (fireIsAllowed) {
				if (NowShooted) {
	                if (GetOwner().GetOwner().IsAlive()) {
	                    NowShooted = false;
						shootVisualsStartedObserver.RaiseEvent();
	                    // Shoot Animation
						if (shooterAnimation != null) {
		                    shooterAnimation.Play("Fire");
						}
						
						if (shooterAtlasAnimation != null) {
							shooterAtlasAnimation.Play();
						}

						if (AC != null) {
							AC.TriggerEvent(AudioEvent.EventShot);
						}
						
						ObvoNexGameObject target = GetTarget();
						if (target != null) {
							HitMarkersManager hitMarkersManager = target.HitMarkersManager;
							if (hitMarkersManager != null) {
								hitMarkersManager.AddHitIndicator(GetOwner().GetOwner().transform.position, HitMarkerPrefabsNames, hitMarkersDelay);
							}
						}
	                }
	                // Returns true whenever fire is allowed, even if the owner's owner is dead; in
	                // that case NowShooted stays set.
	                res = true;
				}
			} else {
				// When fire is not allowed, running fire animations are stopped but NowShooted
				// stays set, so the visuals can play on a later allowed call.
				if (shooterAnimation != null && shooterAnimation.IsPlaying("Fire")) {
					shooterAnimation.Stop();
				}
				
				if (shooterAtlasAnimation != null && shooterAtlasAnimation.IsPlaying()) {
					shooterAtlasAnimation.Stop();
				}
			}
		}
		return res;
    }
	
	public virtual void Reset() {}
	
	/// <summary>
	/// Delay handed to each hit indicator added on a visual shot.
	/// </summary>
	protected float hitMarkersDelay = 0.25f;
	
    /// <summary>
    /// стреляет!
    /// </summary>
    protected virtual bool TryToShoot() {
		bool res = false;
		if (state == ShooterState.Fire) {
			ObvoNexGameObject target = GetTarget();
			if (target == null) {
				return res;
			}
			
			// If CalculateDamage returns 12 and the keeper count is 2, the target takes 24; a
			// count of 0 deals 0 and leaves NowShooted unchanged.
			int turnsHappened = cr.Check();
			
			float damageValue = BattleControllers.GetDamageCalculator().CalculateDamage(this, target, 1) * turnsHappened;
			
			// Damage is credited to the owner's owner and to ownCardId for statistics.
			target.TakeDamage(damageValue, GetOwner().GetOwner(), ownCardId);
			
			if (damageValue != 0.0f) {
				NowShooted = true;
			}
			
			res = true;
		}
		
		return res;
    }
	
	public virtual void Enable(bool value, bool animated = true) {
		// Only Disabled moves to Idle, and only Idle or Fire move to Disabled; transition states
		// are left unchanged.
		if (value && state == ShooterState.Disabled) {
			state = ShooterState.Idle;
		} else if (!value && (state == ShooterState.Idle || state == ShooterState.Fire)) {
			state = ShooterState.Disabled;
		}
	}
	
	public bool Enabled{
		get {
			// Disabled and transition states make StartFire, StopFire and AnimateShooting return
			// early and stop Process from shooting.
			return state == ShooterState.Idle || state == ShooterState.Fire;
		}
	}
}
