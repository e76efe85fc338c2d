using System;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Logic.Battle.TowerDefense.Controlled.Weaponry
{
    /// <summary>
    /// Base class for projectiles.
    /// Used by all shooters.
    /// </summary>
    public abstract class Projectile : MoveableGameObject
    {
        protected ProjectileConfigurator projectileConfigurator; //parameters to launch

        [SerializeField]
        protected string projectileConfiguratorName; //scriptable object name

        protected string ownCardId; //card id that initiated projectile launch

        /// <summary>
        /// The launcher is held weakly, so GetLauncher returns null once it has been collected.
        /// </summary>
        private WeakReference laucherRef; //Prevent references circles from stopping GC !

        //Internal object state
        protected enum ProjectileInternalState
        {
            Ready = 0,
            Flying = 1,
            Working = 2, //For example, spell casting while no need to fly.
            Exploding = 3,
            Done = 4
        };
        private ProjectileInternalState projectileState = ProjectileInternalState.Ready;

        private readonly Observer<Projectile>
            projectileDoneObserver = new Observer<Projectile>();
        public Observer<Projectile> ProjectileDoneObserver
        {
            get { return projectileDoneObserver; }
        }

        /// <summary>
        /// A null launcher keeps the previous reference rather than clearing it.
        /// </summary>
        private void SetLauncher(ShooterController launcher)
        {
            if (launcher != null)
            {
                laucherRef = new WeakReference(launcher);
            }
        }

        /// <summary>
        /// Throws if no launcher was ever set, since laucherRef is then null.
        /// </summary>
        protected ShooterController GetLauncher()
        {
            return laucherRef.Target as ShooterController;
        }

        protected ProjectileInternalState ProjectileState
        {
            get { return projectileState; }
            // The observer fires only on the transition into Done, so setting Done twice reports
            // once.
            set
            {
                //Notify on full done state
                if ((value == ProjectileInternalState.Done) && (projectileState != value))
                {
                    projectileDoneObserver.RaiseEvent(this);
                }

                // The event is raised before the new state is stored, so listeners still see the
                // old state.
                projectileState = value;
            }
        }

        //Component for playing animation above
        private Animation projectileAnimation;
        protected Animation animation
        {
            get { return projectileAnimation; }
            set { projectileAnimation = value; }
        }

        /// <summary>
        /// Returns the longest of the named clip and every explosion particle system, for example a
        /// 1.2 s clip and a 2.0 s system give 2.0 s; 0 if neither exists.
        /// </summary>
        public float GetEffectsDuration(string animationClipName)
        {
            //Animation.length by default for Animation component
            float effectDuration = 0;

            //if any note there was explosion animation
            if ((animation != null) && (animation[animationClipName] != null))
            {
                effectDuration = animation[animationClipName].length;    
            }

            //if any explosion particle system
            if (projectileExploPS != null)
            {
                // Callers that leave projectileExploPS null get only the clip length.
                foreach (ParticleSystem ps in projectileExploPS)
                {
                    float psDuration = ps.duration;
                    if (effectDuration < psDuration)
                    {
                        effectDuration = psDuration;
                    }
                }
            }

            return effectDuration;
        }

        //Alternative component for playing animation (using atlases, not celled animations)
        private AtlasAnimationController projectileAtlasAnimation;
        protected AtlasAnimationController atlasAnimation
        {
            get { return projectileAtlasAnimation; }
            set { projectileAtlasAnimation = value; }
        }

        //Dynamic utility object, so hide ID
        protected override void InitId()
        {
            id = -1;
        }

        /// <summary>
        /// The configurator is read before base.CommonInit, so it is already set when the base init
        /// runs.
        /// </summary>
        protected override void CommonInit()
        {
            //Read configurator
            projectileConfigurator =
                GlobalControllers.Instance.ConfiguratorController.GetConfigurator(projectileConfiguratorName)
                    as ProjectileConfigurator;

            //Needed for animation to be fetched from prefab
            base.CommonInit();

            // Subclasses may later replace this with a narrower explosion Animation.
            projectileAnimation = GetComponentInChildren<Animation>();

            //Alternative component for playing animation (using atlases, not celled animations)
            projectileAtlasAnimation = GetComponentInChildren<AtlasAnimationController>();

            // Set on the field directly so init never raises the done event.
            projectileState = ProjectileInternalState.Ready;
        }

        public virtual void Attach(Transform parentTf)
        {
            transform.parent = parentTf;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
        }

        public virtual void Detach()
        {
            // Raises the done event without changing state, so detaching counts as finishing.
            projectileDoneObserver.RaiseEvent(this);
        }

        //Launched by logical target by shooter
        public virtual void Launch(ShooterController launcher)
        {
            SetLauncher(launcher);
        }

        /// <summary>
        /// Good for flocking animation
        /// </summary>
        /// <param name="visible">Visible.</param>
        public override void SetVisible(bool visible)
        {
            //That is enough for projectiles
            base.SetVisible(visible);

            GameObjectUtils.SetVisibleRecursively(components.own, visible);
        }
        //Set card Id
        public void SetOwnCardId(string cardId)
        {
            ownCardId = cardId;
        }

        //Prefab object for explosion
        protected GameObject projectileExploObject;
        
        //All processes that generate Explosion
        protected ParticleSystem[] projectileExploPS;
    }
}
