using System;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Logic.Battle.TowerDefense.Controlled.Weaponry
{
    /// <summary>
    /// Unguided fly over bomb
    /// </summary>
    public class BombProjectile : Projectile
    {
        //Победный залп наших славных бортовых орудий!
        private PassiveTargetScanner victimsScanner;

        //All particle systems to play on explode
        private ParticleSystem[] fxSystems;

        //All we need - is to find all possible victims. Then parent process will tell how to count target's damage.
        protected override void CommonInit()
        {
            //Common init as in other ballistical projectiles
            base.CommonInit();

            //Config params
            var projParameters = projectileConfigurator as AreaTargetProjectileConfigurator;

            //Init victims scanner
            victimsScanner = new PassiveTargetScanner
            {
                ReachableBattleLayersMask = BattleLayerMask
            };
            victimsScanner.SetComponents(components);
            victimsScanner.EnableSeek(false);
            victimsScanner.SetScanningRange(projParameters.AreaRadius);

            fxSystems = GetComponentsInChildren<ParticleSystem>();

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
                bool playingFx = false;
                foreach (var system in fxSystems)
                    playingFx = playingFx || system.isPlaying;

                if (!playingFx)
                {
                    ProjectileState = ProjectileInternalState.Done;
                    GameObjectUtils.SetVisibleRecursively(components.own, false);
                    GameObjectUtils.EnableComponentsRecursively<Billboard>(components.own, false);

                    // Assumes an Animation with an Idle clip exists.
                    animation.Play("Idle"); //recover animation
                }
            }
        }

        /// <summary>
        /// Launch missile from weaponry bone: good for artillery, mine layer.
        /// </summary>
        /// <param name="launcher">Launcher object</param>
        public override void Launch(ShooterController launcher)
        {
            IncludeInCheckSum = true;

            base.Launch(launcher);
            ProjectileState = ProjectileInternalState.Flying;

            GameObjectUtils.SetVisibleRecursively(components.own, true);
            ReplaceMover<BombFallMover>();
            Activate();
            //Start seeking victims
            victimsScanner.EnableSeek(true);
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

            //Rotate back to normal position before explosion
            components.ownTf.eulerAngles = Vector3.zero;
            
            GameObjectUtils.SetVisibleRecursively(components.own, false);
            //Explode !!! Cause flying ends with "target hit"
            var enemies = victimsScanner.GetTargetsList(); //take all targets
            var launcher = GetLauncher();
            if (launcher != null)
            {
                var readyDamages = BattleControllers.GetDamageCalculator().CalculateDamageToObjects(launcher, enemies);
                for (int i = 0; i < readyDamages.Length; i++)
                    enemies[i].TakeDamage(readyDamages[i], launcher.GetOwner().GetOwner(), ownCardId);
            }

            // Cleared so a reused bomb does not carry the old card id.
            ownCardId = null;

            IncludeInCheckSum = false;
            ProjectileState = ProjectileInternalState.Exploding;
            
            // The effects are shown after the whole object was hidden above.
            foreach(var system in fxSystems)
            {
                GameObjectUtils.SetVisibleRecursively(system.gameObject, true);
                system.Play();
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
