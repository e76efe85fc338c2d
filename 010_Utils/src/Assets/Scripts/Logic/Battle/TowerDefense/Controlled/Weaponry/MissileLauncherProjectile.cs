using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Logic.Battle.TowerDefense.Controlled.Weaponry
{
    /// <summary>
    /// Projectile for missile launcher
    /// </summary>
    public class MissileLauncherProjectile : Projectile
    {
        //Template constants
        protected const string EXPLOSION_ANIMATION = "Idle";

        //Победный залп наших славных бортовых орудий!
        private PassiveTargetScanner victimsScanner;
        
        private TrailRenderer trailRenderer;
        private float trailTime; //preset trailrenderer time for further restore
        
        private float movementSpeed;

        public float InitialAngle { get; set; }

        //Timer to play explosion animation then get out
        protected FixedDelayProcessor animationDelayProcessor;

        //Rocket engine animation
        protected Animation missileEngineAnimation;
        protected ParticleSystem missileEnginePS;

        protected override void CommonInit()
        {
            //Common init as in other ballistical projectiles
            base.CommonInit();

            // Excluded from the checksum until Attach or Launch include it.
            IncludeInCheckSum = false;

            //Config params
            var projParameters = projectileConfigurator as AreaTargetProjectileConfigurator;
            movementSpeed = projParameters.Velocity;

            //Init victims scanner
            victimsScanner = new PassiveTargetScanner
            {
                ReachableBattleLayersMask = BattleLayerMask
            };
            victimsScanner.SetComponents(components);
            victimsScanner.EnableSeek(false);
            victimsScanner.SetScanningRange(projParameters.AreaRadius);

            trailRenderer = GetComponentInChildren<TrailRenderer>();
            trailTime = trailRenderer.time;

            //Engine animation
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
            // In template explosion can be a simple animation or a PS, assuming one of the two is present
            missleObject = GameObjectUtils.FindInChildren(gameObject, "explos_explo");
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

                //Wait for delay is passed to finish explosion
                bool delayPassed = animationDelayProcessor.Check(false);
                
                //When delay passed then explosion ended and targets get damage
                if (delayPassed)
                {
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

        /// <summary>
        /// Link weaponry bone reference: example shuttle parking.
        /// </summary>
        /// <param name="parentTf">Transform to parent missile to.</param>
        public override void Attach(Transform parentTf)
        {
            IncludeInCheckSum = true;

            base.Attach(parentTf);
            ProjectileState = ProjectileInternalState.Ready;
            SetVisible(true);

            //if any note there was animation
            if (animation != null)
            {
                GameObjectUtils.SetVisibleRecursively(animation.gameObject, false);
                GameObjectUtils.EnableComponentsRecursively<Billboard>(animation.gameObject, false);
            }
            
            //Switch on trail
            trailRenderer.time = trailTime;
        }

        public override void Detach()
        {
            base.Detach();
            SetVisible(false);
        }

        /// <summary>
        /// Launch missile from weaponry bone: good for artillery, mine layer.
        /// </summary>
        /// <param name="launcher">Launcher object</param>
        public override void Launch(ShooterController launcher)
        {
            base.Launch(launcher);
            GameObjectUtils.SetVisibleRecursively(components.own, true);   

            ProjectileState = ProjectileInternalState.Flying;
            ReplaceMover<BallisticTrajectoryMover>();
            var ballisticMover = GetMover() as BallisticTrajectoryMover;
            ballisticMover.MovementSpeed = movementSpeed;
            ballisticMover.InitialAngle = InitialAngle;
            Activate();
            //Start seeking victims
            victimsScanner.EnableSeek(true);

            //Activate trail renderer
            trailRenderer.time = trailTime;

            //Activate engine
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

            //Stop seeking targets
            victimsScanner.EnableSeek(false);

            //Deactivate trail renderer
            trailRenderer.time = 0;

            //stop engine animations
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

            //Explode !!! Cause flying ends with "target hit"
            var enemies = victimsScanner.GetTargetsList(); //take all targets
            // Damages are matched to enemies by index, so the list must not change between these
            // lines.
            var launcher = GetLauncher();
            if (launcher != null)
            {
                var readyDamages = BattleControllers.GetDamageCalculator().CalculateDamageToObjects(launcher, enemies);
                for (int i = 0; i < readyDamages.Length; i++)
                    enemies[i].TakeDamage(readyDamages[i], launcher.GetOwner().GetOwner());
            }

            IncludeInCheckSum = false;
            ProjectileState = ProjectileInternalState.Exploding;
            GameObjectUtils.SetVisibleRecursively(components.own, false);

            //if any note there was explosion animation
            if ((animation != null) && (animation[EXPLOSION_ANIMATION] != null))
            {
                GameObjectUtils.SetVisibleRecursively(animation.gameObject, true);
                GameObjectUtils.EnableComponentsRecursively<Billboard>(animation.gameObject, true);

                // Plays only if the explosion Animation has the Idle clip.
                animation.Play(EXPLOSION_ANIMATION);
            }

            // Заглушка для правильной работы эффекта FX_projectile_explo
            // аниматором не обслуживается
            if (projectileExploObject != null)
            {
                projectileExploObject.transform.LookAt(projectileExploObject.transform.position + Vector3.forward);
            }
            
            //play all particlesystems
            foreach(ParticleSystem ps in projectileExploPS)
            {
                ps.Play();
            }

            //Wait for explosion
            animationDelayProcessor.Reset();

            //Play explosion sound
            if (AC != null)
            {
                AC.TriggerEvent(AudioEvent.EventDeath);
            }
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
        
        /// <summary>
        /// Keeps the scanner mask in step when the layer mask changes after init; before init the
        /// scanner is null.
        /// </summary>
        public override int BattleLayerMask //allow to change scannable battle layer for any instance
        {
            get
            {
                return base.BattleLayerMask;
            }
            set
            {
                base.BattleLayerMask = value;
                if (victimsScanner != null)
                {
                    victimsScanner.ReachableBattleLayersMask = BattleLayerMask;
                }
            }
        }
    }
}
