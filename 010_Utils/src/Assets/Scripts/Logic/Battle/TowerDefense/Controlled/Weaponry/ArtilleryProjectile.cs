using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Logic.Battle.TowerDefense.Controlled.Weaponry
{
    /// <summary>
    /// Artillery behaves this way: flies in ballictic curve to random point at view radius and explodes there.
    /// </summary>
    public class ArtilleryProjectile : Projectile
    {
        //Победный залп наших славных бортовых орудий!
        private PassiveTargetScanner victimsScanner;
        
        private TrailRenderer trailRenderer;
        private float trailTime; //preset trailrenderer time for further restore
        
        private float movementSpeed;

        public float InitialAngle { get; set; }

        //Timer to play explosion animation then get out
        protected FixedDelayProcessor animationDelayProcessor;

        //list of particle systems to play on explosion
        protected ParticleSystem[] particleSystems;

        /// <summary>
        /// Area projectiles require an AreaTargetProjectileConfigurator, or the cast yields null.
        /// </summary>
        protected override void CommonInit()
        {
            //Common init as in other ballistical projectiles
            base.CommonInit();
            var projParameters = projectileConfigurator as AreaTargetProjectileConfigurator;
            movementSpeed = projParameters.Velocity;

            //Init victims scanner
            victimsScanner = new PassiveTargetScanner
            {
                ReachableBattleLayersMask = BattleLayerMask
            };
            victimsScanner.SetComponents(components);
            victimsScanner.EnableSeek(false);
            // The scanner radius is the area of damage.
            victimsScanner.SetScanningRange(projParameters.AreaRadius);

            trailRenderer = GetComponentInChildren<TrailRenderer>();
            trailTime = trailRenderer.time;

            IncludeInCheckSum = false;

            //get particle systems to play on explosion (and assume, these will be a bit similar)
            particleSystems = GetComponentsInChildren<ParticleSystem>();
            float duration = 0;
            foreach (ParticleSystem ps in particleSystems)
            {
                if (duration < ps.duration)
                {
                    duration = ps.duration;
                }
            }

            //Explosion lasts as long as the longest particle system
            animationDelayProcessor = new FixedDelayProcessor(duration);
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
                bool animationPlaying = (animation != null) && (animation.isPlaying);
                bool atlasAnimationPlaying = (atlasAnimation != null) && atlasAnimation.IsPlaying();
                
                //if delay is not passed yet - continue playing explosion
                bool delayPassed = animationDelayProcessor.Check(false);

                //When delay passed, then explosion ended; stopped animations are hidden meanwhile
                if (delayPassed)
                {
                    ProjectileState = ProjectileInternalState.Done;
                    GameObjectUtils.SetVisibleRecursively(components.own, false);
                }
                else
                {
                    // Finished animations are hidden early while the longest effect still runs.
                    if (!animationPlaying && (animation != null))
                    {
                        GameObjectUtils.SetVisibleRecursively(animation.gameObject, false);
                    }

                    if (!atlasAnimationPlaying && (atlasAnimation != null))
                    {
                        GameObjectUtils.SetVisibleRecursively(atlasAnimation.gameObject, false);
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
            // Unlike the guided missile, a parked shell counts toward the checksum.
            IncludeInCheckSum = true;

            base.Attach(parentTf);
            // Resets Done from a previous launch so the projectile can be reused.
            ProjectileState = ProjectileInternalState.Ready;
            SetVisible(true);
            
            //if any note there was explosion animation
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
            // Hidden after the done event is raised.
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
            // InitialAngle must be set before Launch; it is copied to the mover only here.
            ballisticMover.InitialAngle = InitialAngle;
            Activate();
            //Start seeking victims
            victimsScanner.EnableSeek(true);

            //Activate trail renderer
            trailRenderer.time = trailTime;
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
            // Exploding is set after damage, so damage is dealt even if no effects exist.
            ProjectileState = ProjectileInternalState.Exploding;
            GameObjectUtils.SetVisibleRecursively(components.own, false);

            //Start waiting for explosion
            animationDelayProcessor.Reset();

            //Play animations
            if (animation != null)
            {
                GameObjectUtils.SetVisibleRecursively(animation.gameObject, true);
                animation.Play();
            }

            if (atlasAnimation != null)
            {
                GameObjectUtils.SetVisibleRecursively(atlasAnimation.gameObject, true);
                atlasAnimation.Play();
            }

            foreach (ParticleSystem ps in particleSystems)
            {
                GameObjectUtils.SetVisibleRecursively(ps.gameObject, true);
                ps.Play();
            }

            //Play explosion sound
            if (AC != null)
            {
                AC.TriggerEvent(AudioEvent.EventDeath);
            }
        }

        protected override void EnableEssentialAnimations(bool enable)
        {
            base.EnableEssentialAnimations(enable);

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
