using System;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Logic.Battle.TowerDefense.Controlled.Weaponry
{
    /// <summary>
    /// Air to ground projectile. It has single target (unlike artillery) and only explodes when it successfully flies to the target.
    /// </summary>
    public class AirToGroundProjectile : Projectile
    {
        //Template constants
        protected const string EXPLOSION_ANIMATION = "Boom";

        //projectile will fly to target with this final speed after travel acceleration
        private float movementSpeed;

        //Single target to hit
        private ObvoNexGameObject TargetObject;

        //Timer to play explosion animation then get out
        protected FixedDelayProcessor animationDelayProcessor;

        //TrailRenderer
        private TrailRenderer missileEngineTrail;
        private float presetTrailTime;

        private Animation missileEngineAnimation;
        private ParticleSystem missileEnginePS;

        protected override void CommonInit()
        {
            //Common init as in other ballistical projectiles
            base.CommonInit();
            // Read after base init because projectileConfigurator is loaded there.
            movementSpeed = projectileConfigurator.Velocity;

            missileEngineTrail = GetComponentInChildren<TrailRenderer>();
            // The prefab trail time is saved and zeroed so no trail shows while parked; Launch
            // restores it.
            presetTrailTime = missileEngineTrail.time;
            missileEngineTrail.time = 0;

            // The prefab must contain this child, or the next lines throw.
            GameObject missleObject = GameObjectUtils.FindInChildren(gameObject, "rocket_tactical_FX");
            missileEngineAnimation = missleObject.GetComponentInChildren<Animation>();
            missileEnginePS = missleObject.GetComponentInChildren<ParticleSystem>();

            //По умолчанию отключены
            if (missileEngineAnimation != null)
            {
                GameObjectUtils.SetVisibleRecursively(missileEngineAnimation.gameObject, false);
                GameObjectUtils.EnableComponentsRecursively<Billboard>(missileEngineAnimation.gameObject, false);
            }
            else
            {
                // With no engine Animation an engine particle system is required here.
                GameObjectUtils.SetVisibleRecursively(missileEnginePS.gameObject, false);
            }

            // Init animation boom
            // thereis variation of explosions: animation or particle system
            missleObject = GameObjectUtils.FindInChildren(gameObject, "explos_explo");
            // The explosion child is optional; without it animation keeps the one found by base
            // init.
            if (missleObject != null)
            {
                animation = missleObject.GetComponentInChildren<Animation>();
                //By default should be disabled
                GameObjectUtils.SetVisibleRecursively(animation.gameObject, false);
                GameObjectUtils.EnableComponentsRecursively<Billboard>(animation.gameObject, false);
            }

            projectileExploObject = GameObjectUtils.FindInChildren(gameObject, "FX_projectile_explo");
            if (projectileExploObject != null)
            {
                projectileExploPS = projectileExploObject.GetComponentsInChildren<ParticleSystem>();
            }
            else
            {
                projectileExploPS = new ParticleSystem[]{};
            }
            
            //Time to play
            animationDelayProcessor = new FixedDelayProcessor(GetEffectsDuration(EXPLOSION_ANIMATION));
            
            //do not participate in CRC calcs (automatic, no external impact at all)
            IncludeInCheckSum = false;
        }

        /// <summary>
        /// Unity scene-wide fixed update
        /// </summary>
        public override void MyFixedUpdate()
        {
            base.MyFixedUpdate();

            //Internal transient state
            if (ProjectileState == ProjectileInternalState.Exploding)
            {
                animationDelayProcessor.FixedUpdate();
                // The delay runs in fixed steps, so the explosion length follows fixed time, not
                // frame time.
                bool delayPassed = animationDelayProcessor.Check(false);

                //When delay passed then explosion ended and targets get damage
                if (delayPassed)
                {
                    // Setting Done raises the done event before the object is hidden.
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

                    //Deactivate trail emmitor
                    missileEngineTrail.enabled = false;
                    missileEngineTrail.time = 0;
                }
            }
        }

        /// <summary>
        /// Link weaponry bone reference: example shuttle parking.
        /// </summary>
        /// <param name="parentTf">Transform to parent missile to.</param>
        public override void Attach(Transform parentTf)
        {
            // A parked missile is excluded from the checksum until it is launched.
            IncludeInCheckSum = false;
            
            base.Attach(parentTf);
            SetVisible(true);

            //Switch off trail
            missileEngineTrail.enabled = false;
            missileEngineTrail.time = 0;

            //deactivate engine animation
            if (missileEngineAnimation != null)
            {
                GameObjectUtils.SetVisibleRecursively(missileEngineAnimation.gameObject, false);
                GameObjectUtils.EnableComponentsRecursively<Billboard>(missileEngineAnimation.gameObject, false);
            }

            if (animation != null)
            {
                GameObjectUtils.SetVisibleRecursively(animation.gameObject, false);
                GameObjectUtils.EnableComponentsRecursively<Billboard>(animation.gameObject, false);
            }
        }

        //Set target object directly, but not via Launch method
        public void SetTargetObject(ObvoNexGameObject _TargetObject)
        {
            TargetObject = _TargetObject;

            // Only a follower mover is retargeted, so this is safe to call before Launch or when
            // parked.
            var followerMover = GetMover() as SimpleFollowerMover;
            if (followerMover != null)
            {
                followerMover.SetObjectToFollow(TargetObject);
            }
        }

        /// <summary>
        /// Launch missile from weaponry bone
        /// </summary>
        /// <param name="launcher">Launcher object</param>
        public override void Launch(ShooterController launcher)
        {
            IncludeInCheckSum = true;

            base.Launch(launcher);
            // Placed in the world before moving so it leaves the weaponry bone.
            GameWorld.GetInstance().PlaceObject(components.own);
            ProjectileState = ProjectileInternalState.Flying;
            GameObjectUtils.SetVisibleRecursively(components.own, true);

            //Start movements
            ReplaceMover<SimpleFollowerMover>();
            var followerMover = GetMover() as SimpleFollowerMover;
            followerMover.SetMaxVelocity(movementSpeed);
            // Acceleration equal to speed divided by the fixed step reaches full speed in one
            // step; for example speed 10 at 0.02 s gives 500.
            followerMover.SetAcceleration(movementSpeed/Time.fixedDeltaTime);
            // TargetObject must be set first with SetTargetObject.
            followerMover.SetObjectToFollow(TargetObject);
            //Flying object only follows alive objects
            followerMover.FollowDeadObjects = false;

            // The trail time is restored only after Activate, so nothing is drawn from the parked
            // position.
            Activate();

            //Activate engine rocket
            missileEngineTrail.enabled = true;
            missileEngineTrail.time = presetTrailTime;

            //we have either animations or particle systems, or both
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
        }

        /// <summary>
        /// On last point of trajectory mover finished
        /// </summary>
        protected override void OnMoverDone()
        {
            base.OnMoverDone();

            //Freeze
            ReplaceMover<DoNothingMover>();
            State = ObjectState.Idle;
            // The finished projectile no longer affects the checksum.
            IncludeInCheckSum = false;

            //stop engine animations
            missileEngineTrail.enabled = false;
            missileEngineTrail.time = 0;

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

            //Explode !!! Cause flying ends with target hit
            if ((TargetObject != null) && (TargetObject.IsAlive()))
            {
                //Shoot down target
                ShooterController launcher = GetLauncher();
                if (launcher != null)
                {
                    float realDamage = BattleControllers.GetDamageCalculator().CalculateDamage(launcher, TargetObject);
                    TargetObject.TakeDamage(realDamage, launcher.GetOwner().GetOwner());
                }

                //Launch explosion
                ProjectileState = ProjectileInternalState.Exploding;
                GameObjectUtils.SetVisibleRecursively(components.own, false);
                
                //if any note there was explosion animation
                if ((animation != null) && (animation[EXPLOSION_ANIMATION] != null))
                {
                    GameObjectUtils.SetVisibleRecursively(animation.gameObject, true);
                    GameObjectUtils.EnableComponentsRecursively<Billboard>(animation.gameObject, true);

                    animation.Play(EXPLOSION_ANIMATION);
                }

                // Заглушка для правильной работы эффекта FX_projectile_explo
                // аниматором не обслуживается
                if (projectileExploObject != null)
                {
                    // Faces the effect along world forward.
                    projectileExploObject.transform.LookAt(projectileExploObject.transform.position + Vector3.forward);
                }

                //play all particlesystems
                foreach(ParticleSystem ps in projectileExploPS)
                {
                    ps.Play();
                }

                //Start waiting
                animationDelayProcessor.Reset();
            }
            else
            {
                //No live target to hit: finish without explosion
                ProjectileState = ProjectileInternalState.Done;
                GameObjectUtils.SetVisibleRecursively(components.own, false);
            }

            //Detach from all targets activity
            SetTargetObject(null);
        }

        protected override void EnableEssentialAnimations(bool enable)
        {
            base.EnableEssentialAnimations(enable);

            if (missileEngineAnimation != null)
            {
                missileEngineAnimation.enabled = enable;
            }

            if (animation != null)
            {
                animation.enabled = enable;
            }
        }
    }
}
