/*
 * Drives a projectile weapon through a cycle advanced by each ProcessProjectileLaunch call. Ready
 * attaches a projectile and starts the fire clip, and Animate launches it once that clip's length
 * has elapsed. After a launch, Delay pauses between shots of a round, or Recharge pauses after the
 * last one, and both return to Ready. Subclasses supply attaching, launching and projectile
 * naming, and those names key pool reservations when prefab names are assigned. Clip-length timers
 * are built in SetComponents and the between-shot timer in the DelayBetweenShootsInRound setter,
 * so both must run before the first tick.
 */
using UnityEngine;

public abstract class ProjectilesShooterController : ShooterController {
	protected enum ProjectileShootState {
		Ready,
		Animate,
		Delay,
		Recharge

	} // ProjectileShootState


	/// <summary>
	/// Current step of the cycle; Enable(false) and StopFire force it back to Ready without
	/// clearing CurrentShootInRound, so a partly fired round keeps its count.
	/// </summary>
	protected ProjectileShootState  projState;

	string[] 				projectilePrefabNames;
	public string[]         ProjectilePrefabNames {
		get { return projectilePrefabNames; }
		set { projectilePrefabNames = value;

			// Reserves one pool per index, keyed by the subclass's name for that index and filled
			// from the prefab at the same index; assigning null throws on Length.
			for( int i=0; i<projectilePrefabNames.Length; i++ ) { 
				BattleControllers.GetProjectilesController().ReservePoolForKey( GetProjectileName(i), projectilePrefabNames[i] );
			}

			} // value:set

	} // ProjectilePrefabNames:get/set



	float               delayBetweenShootsInRound;
	public override float DelayBetweenShootsInRound { get { return delayBetweenShootsInRound; } 
													  set {   delayBetweenShootsInRound = value; 
															  // Only this setter creates roundDelay, and
															  // ProcessProjectileLaunch ticks roundDelay without a
															  // null check, so this setter must run before the
															  // first tick.
															  roundDelay = new FixedDelayProcessor( delayBetweenShootsInRound );
															} // set:DelayBetweenShootsInRound
	} // DelayBetweenShootsInRound:get/set

	public override int MaxShootsInRound { get; set; }
	protected int CurrentShootInRound { get; private set; }

	protected FixedDelayProcessor       roundDelay;

	protected FixedDelayProcessor       fireAnimationDelay;
	protected FixedDelayProcessor       delayAnimationDelay;
	protected FixedDelayProcessor       rechargeAnimationDelay;
	
	protected abstract bool         AttachProjectile();
	protected abstract bool         LaunchProjectile();
	protected abstract string       GetProjectileName( int id );

	protected string                fireAnimationName = "Fire";
	protected string                delayAnimationName = "Delay";
	protected string                rechargeAnimationName = "Recharge";

	public ProjectilesShooterController() : base() {
		projState = ProjectileShootState.Ready;
		CurrentShootInRound = 0;

	} // ProjectilesShooterController()

	public override void SetComponents( GoComponentsContainer ownerComponents ) {
		base.SetComponents( ownerComponents );

		// Timers are cleared first, so a clip missing from the new animation leaves its timer
		// null, which the state handlers treat as already elapsed.
		fireAnimationDelay = null;
		delayAnimationDelay = null;
		rechargeAnimationDelay = null;
		if( shooterAnimation != null )  {
			if( shooterAnimation[ fireAnimationName ] != null ) {
				fireAnimationDelay = new FixedDelayProcessor( shooterAnimation[ fireAnimationName ].length );
			}
			if( shooterAnimation[ delayAnimationName ] != null ) {
				delayAnimationDelay = new FixedDelayProcessor( shooterAnimation[ delayAnimationName ].length );
			}
			if( shooterAnimation[ rechargeAnimationName ] != null ) {
				rechargeAnimationDelay = new FixedDelayProcessor( shooterAnimation[  rechargeAnimationName ].length );
			}
		}
	} // SetComponents()


	public override void Enable( bool value, bool animated=true ) { 
		base.Enable( value, animated ); 
		EnableNoBaseCall( value, animated );
	} // Enable()

	protected void EnableNoBaseCall( bool value, bool animated=true ) { 
		if ( !value ) {
			projState = ProjectileShootState.Ready;
		}
	} // EnableNoBaseCall()



	public override void    StopFire() {
		base.StopFire();
		projState = ProjectileShootState.Ready;
	} // StopFire()

	/// <summary>
	/// Always reports false; the fire clip is started from ProcessReady.
	/// </summary>
	protected override bool TryToAnimateShooting( bool fireIsAllowed ) { return false; }

	protected virtual void  ProcessProjectileLaunch() {
		// All timers tick before the state is handled, so a timer reset by this call's handler
		// starts counting on the next call.
		roundDelay.FixedUpdate();
		if( fireAnimationDelay != null )      { fireAnimationDelay.FixedUpdate(); }
		if( delayAnimationDelay != null )     { delayAnimationDelay.FixedUpdate(); }
		if( rechargeAnimationDelay != null )  { rechargeAnimationDelay.FixedUpdate(); }

		
		switch( projState ) {
			case ProjectileShootState.Ready:     { ProcessReady(); break; }
			case ProjectileShootState.Animate:   { ProcessAnimate(); break; }
			case ProjectileShootState.Delay:     { ProcessDelay(); break; }
			case ProjectileShootState.Recharge:  { ProcessRecharge(); break; }
		}

	} // ProcessProjectileLaunch()

	protected virtual void ProcessReady() {
		// Stays in Ready and retries on every tick until a projectile can be attached.
		if( AttachProjectile() == true ) {
			if( shooterAnimation != null )   { 
				shootVisualsStartedObserver.RaiseEvent();
				if( shooterAnimation[ fireAnimationName ] != null ) shooterAnimation.Play( fireAnimationName );
			}
			if( fireAnimationDelay != null ) { fireAnimationDelay.Reset(); }
			if( AC != null )                 { AC.TriggerEvent( AudioEvent.EventShot ); }
			projState = ProjectileShootState.Animate;
		}

	} // ProcessReady()

	protected virtual void ProcessAnimate() {
		
		if( fireAnimationDelay == null || fireAnimationDelay.Check() ) {
			// If launching fails, the state stays Animate and the launch is retried on the next
			// tick.
			if( LaunchProjectile() == true ) {
				CurrentShootInRound++;
				// With MaxShootsInRound 3, shots 1 and 2 lead to Delay, and shot 3 resets the
				// count to 0 and leads to Recharge; with 0 or 1, every launch leads to Recharge.
				if( CurrentShootInRound < MaxShootsInRound )    {
					if( shooterAnimation != null && shooterAnimation.GetComponent<Animation>()[ delayAnimationName ] != null ) {
						shooterAnimation.Play( delayAnimationName ); 
					}
					if( delayAnimationDelay != null )  { delayAnimationDelay.Reset(); }
					projState = ProjectileShootState.Delay;
					roundDelay.Reset();
				
				} else {								
					if( shooterAnimation != null && shooterAnimation.GetComponent<Animation>()[ rechargeAnimationName ] != null ) { 
						shooterAnimation.Play( rechargeAnimationName ); 
					}
					if( rechargeAnimationDelay != null ) { rechargeAnimationDelay.Reset(); }
					CurrentShootInRound = 0;
					projState = ProjectileShootState.Recharge;
					cr.Reset();
				}
			}

		} // if:fireAnimationDelay.Check()

	} // ProcessAnimate()

	protected virtual void ProcessDelay() {
		// Both the delay clip, when present, and the between-shot time must have elapsed, so the
		// longer of the two sets the pause.
		bool coolDown = ( delayAnimationDelay == null || delayAnimationDelay.Check() );
		coolDown = coolDown && roundDelay.Check();
		if( coolDown ) {
			projState = ProjectileShootState.Ready;	
		}

	} // ProcessDelay()

	protected virtual void ProcessRecharge() {
		// Recharge ends only when the recharge clip, if any, has finished and the second check
		// also passes.
		bool coolDown =  ( rechargeAnimationDelay == null || rechargeAnimationDelay.Check() );
		coolDown = coolDown && cr.Check() > 0;
		if( coolDown ) {
			projState = ProjectileShootState.Ready;	
			
		}

	} // ProcessRecharge()


} // ProjectilesShooterController
