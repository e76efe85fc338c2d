/*
 * An area-effect missile that flies in a straight line to a marker point, damages each target its
 * scanner lists within the configured radius on arrival, then plays a timed explosion.
 * SetDestination places the marker and must run before Launch, which reads the marker's position
 * as the mover's destination. Attach readies and shows the missile. Launch starts a
 * LinerMotionMover, the engine effects and scanning. OnMoverDone applies the damage and starts the
 * explosion, and MyFixedUpdate waits out the explosion length before it parents the marker back
 * and hides everything. The projectile is included in the checksum from Attach until impact.
 */
using UnityEngine;
using Assets.Scripts.Logic.Battle.TowerDefense.Controlled.Weaponry;
using System.Collections.Generic;

public class MissileStrikeProjectile : Projectile
{
    public float InitialAngle { get; set; }

    protected const string EXPLOSION_ANIMATION = "Idle";

    /// <summary>
    /// Collects targets inside the configured area radius. Seeking is switched on only during
    /// flight, and the list it holds at impact is the set of victims.
    /// </summary>
    private PassiveTargetScanner victimsScanner;
    private TrailRenderer trailRenderer;
    /// <summary>
    /// The trail length is stored at init because impact sets the trail time to zero to clear the
    /// trail, and Attach and Launch put this value back.
    /// </summary>
    private float trailTime;

    public float movementSpeed;

    /// <summary>
    /// Counts fixed steps from impact for the length of the Idle explosion effect; MyFixedUpdate
    /// ends the explosion once it has elapsed.
    /// </summary>
    protected FixedDelayProcessor animationDelayProcessor;

    protected Animation missileEngineAnimation;
    protected ParticleSystem missileEnginePS;
    protected GameObject destinationMarker;
    protected Animation destinationMarkerAnimation;

    protected override void CommonInit()
    {
        base.CommonInit();

        IncludeInCheckSum = false;

        AreaTargetProjectileConfigurator configurator = projectileConfigurator as AreaTargetProjectileConfigurator;
        // The configurator must be an AreaTargetProjectileConfigurator, because it supplies both
        // the flight speed and the damage radius.
        movementSpeed = configurator.Velocity;

        victimsScanner = new PassiveTargetScanner();
        victimsScanner.ReachableBattleLayersMask = BattleLayerMask;
        victimsScanner.SetComponents(components);
        victimsScanner.EnableSeek(false);
        victimsScanner.SetScanningRange(configurator.AreaRadius);

        trailRenderer = GetComponentInChildren<TrailRenderer>();
        trailTime = trailRenderer.time;

        GameObject tmpGO = GameObjectUtils.FindInChildren(gameObject, "rocket_tactical_FX", true);
        
        missileEngineAnimation = tmpGO.GetComponentInChildren<Animation>();
        missileEnginePS = tmpGO.GetComponentInChildren<ParticleSystem>();

        // The engine effects start hidden; if the FX object has no Animation, its particle system
        // is hidden instead.
        if (missileEngineAnimation != null)
        {
            GameObjectUtils.SetVisibleRecursively(missileEngineAnimation.gameObject, false);
            GameObjectUtils.EnableComponentsRecursively<Billboard>(missileEngineAnimation.gameObject, false);
        }
        else
        {
            GameObjectUtils.SetVisibleRecursively(missileEnginePS.gameObject, false);
        }

        tmpGO = GameObjectUtils.FindInChildren(gameObject, "explos_explo", true);
		// The explosion animation object is optional. When it is absent, animation is left as it
		// was, and impact checks it for null and for the clip.
		if ( tmpGO != null)
		{
        	animation = tmpGO.GetComponentInChildren<Animation>();

	        GameObjectUtils.SetVisibleRecursively(animation.gameObject, false);
	        GameObjectUtils.EnableComponentsRecursively<Billboard>(animation.gameObject, false);
        
		}

        projectileExploObject = GameObjectUtils.FindInChildren(gameObject, "FX_projectile_explo", true);
        if (projectileExploObject != null)
        {
            projectileExploPS = projectileExploObject.GetComponentsInChildren<ParticleSystem>();
        }
        else
        {
            // An empty array makes the impact loop run over nothing when there is no explosion FX
            // object.
            projectileExploPS = new ParticleSystem[0];
        }

        animationDelayProcessor = new FixedDelayProcessor(GetEffectsDuration(EXPLOSION_ANIMATION));

        destinationMarker = GameObjectUtils.FindInChildren(gameObject, "DestinationMarker", true);
        destinationMarkerAnimation = destinationMarker.GetComponentInChildren<Animation>();
    }

    public override void MyFixedUpdate()
    {
        base.MyFixedUpdate();

        if (ProjectileState == ProjectileInternalState.Exploding)
        {
            animationDelayProcessor.FixedUpdate();
            bool isDone = animationDelayProcessor.Check(false);

            if (isDone)
            {
                // The marker was placed in the world by SetDestination; parenting it back under
                // the missile keeps it ready for the next shot.
                destinationMarker.transform.parent = transform;
                ProjectileState = ProjectileInternalState.Done;
                GameObjectUtils.SetVisibleRecursively(components.own, false);
                if (missileEngineAnimation != null)
                {
                    GameObjectUtils.EnableComponentsRecursively<Billboard>(missileEngineAnimation.gameObject, false);
                }
                if (animation != null)
                {
                    GameObjectUtils.EnableComponentsRecursively<Billboard>(animation.gameObject, false);
                }
            }
        }
    }

    public override void Attach(Transform parentTf)
    {
        IncludeInCheckSum = true;
        base.Attach(parentTf);

        ProjectileState = ProjectileInternalState.Ready;
        SetVisible(true);
        
        if (animation != null)
        {
            GameObjectUtils.SetVisibleRecursively(animation.gameObject, false);
            GameObjectUtils.EnableComponentsRecursively<Billboard>(animation.gameObject, false);
        }

        trailRenderer.time = trailTime;
    }

    public void SetDestination(Vector3 destination)
    {
        // GameWorld places the marker, and MyFixedUpdate parents it back under the missile after
        // the explosion; Launch reads this position as the target point.
        GameWorld.GetInstance().PlaceObject(destinationMarker);
        destinationMarker.transform.position = destination;
        destinationMarker.transform.eulerAngles = Vector3.zero;
        destinationMarkerAnimation.Play();
    }

    public override void Detach()
    {
        base.Detach();
        SetVisible(false);
    }

    public override void Launch(ShooterController launcher)
    {
        base.Launch(launcher);

        GameObjectUtils.SetVisibleRecursively(components.own, true);

        ProjectileState = ProjectileInternalState.Flying;

        ReplaceMover<LinerMotionMover>();
        LinerMotionMover mover = GetMover() as LinerMotionMover;
        mover.SetMaxVelocity(movementSpeed);
        // Acceleration is the speed divided by the fixed step, so full speed is reached in one
        // step: a speed of 30 with a 0.02 s step gives 1500.
        mover.SetAcceleration(movementSpeed / Time.fixedDeltaTime);
        mover.SetAlwaysLookForward(true);
        // The destination comes from the marker, so SetDestination has to be called first.
        mover.SetDestination(destinationMarker.transform.position);

        Activate();

        victimsScanner.EnableSeek(true);

        trailRenderer.time = trailTime;

        if (missileEngineAnimation != null)
        {
            GameObjectUtils.EnableComponentsRecursively<Billboard>(missileEngineAnimation.gameObject, true);
            missileEngineAnimation.Play();
        }
        if (missileEnginePS != null)
        {
            GameObjectUtils.EnableComponentsRecursively<Billboard>(missileEnginePS.gameObject, true);
            missileEnginePS.Play();
        }
		// This is an exact type comparison, so launchers that are subclasses of
		// MissileStrikeShooterController play no sound.
		if ( launcher.GetType() == typeof(MissileStrikeShooterController))
		{
        	AudioController.Play("missile_strike", transform.position);	
		}
    }

    protected override void OnMoverDone()
    {
        base.OnMoverDone();

        ReplaceMover<DoNothingMover>();
        State = ObjectState.Idle;

        victimsScanner.EnableSeek(false);

        trailRenderer.time = 0;

        if (missileEngineAnimation != null)
        {
            missileEngineAnimation.Stop();
            GameObjectUtils.SetVisibleRecursively(missileEngineAnimation.gameObject, false);
            GameObjectUtils.EnableComponentsRecursively<Billboard>(missileEngineAnimation.gameObject, false);
        }
        if (missileEnginePS != null)
        {
            missileEnginePS.Stop();
            GameObjectUtils.SetVisibleRecursively(missileEnginePS.gameObject, false);
        }

        List<ObvoNexGameObject> targets = victimsScanner.GetTargetsList();
        ShooterController launcher = GetLauncher();
        if (launcher != null)
        {
            // The calculator returns damage values that are applied to the targets by matching
            // index.
            float[] damageValues = BattleControllers.GetDamageCalculator().CalculateDamageToObjects(launcher, targets );
            
            for ( int i = 0; i < damageValues.Length; i++)
            {
                targets[i].TakeDamage(damageValues[i], launcher.GetOwner().GetOwner(),ownCardId);
            }
        }
		// The card id belongs to this shot only and is cleared once the damage has used it.
		ownCardId =null;
        
        IncludeInCheckSum = false;

        ProjectileState = ProjectileInternalState.Exploding;
        // The missile body is hidden, while the separate explosion animation is shown and played,
        // but only if it has the Idle clip.
        GameObjectUtils.SetVisibleRecursively(components.own, false);
        if (animation != null && animation[EXPLOSION_ANIMATION] != null)
        {
            GameObjectUtils.SetVisibleRecursively(animation.gameObject, true);
            GameObjectUtils.EnableComponentsRecursively<Billboard>(animation.gameObject, true);
            animation.Play(EXPLOSION_ANIMATION);
        }

        if (projectileExploObject != null)
        {
            // Turns the explosion effect toward world forward, whatever the missile's heading was.
            projectileExploObject.transform.LookAt(projectileExploObject.transform.position + Vector3.forward);
        }
        foreach (ParticleSystem ps in projectileExploPS)
        {
            ps.Play();
        }

        // Restarts the explosion countdown that MyFixedUpdate checks.
        animationDelayProcessor.Reset();

	    if ( AC != null )	AC.TriggerEvent(AudioEvent.EventDeath);
    }

    protected override void EnableEssentialAnimations(bool enable)
    {
        base.EnableEssentialAnimations(enable);
        // Pauses or resumes the engine, marker and explosion animations together with the base
        // ones.
        if (missileEngineAnimation != null)
        {
            missileEngineAnimation.enabled = enable;
        }
        if (destinationMarkerAnimation != null)
        {
            destinationMarkerAnimation.enabled = enable;
        }
        if (animation != null)
        {
            animation.enabled = enable;
        }
    }

    public override int BattleLayerMask
    {
        get
        {
            return base.BattleLayerMask;
        }

        set
        {
            base.BattleLayerMask = value;
            // The setter can run before CommonInit has created the scanner, hence the null check;
            // after that, the scanner's mask follows every change.
            if (victimsScanner != null)
            {
                victimsScanner.ReachableBattleLayersMask = base.BattleLayerMask;
            }
        }
    }
}//class
