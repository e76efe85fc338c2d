/*
 * A homing missile that follows one target, deals a set damage value to it when its mover
 * finishes, then plays an explosion effect and hides itself. Launch installs a SimpleFollowerMover
 * aimed at the target. ActializeTarget, which SetTargetObject also runs, sends that mover to a
 * random point near the target instead when the damage value is zero. OnMoverDone applies the
 * damage and switches to Exploding, and MyFixedUpdate waits for the effects to end before marking
 * the projectile Done. The damage value should be set before Launch, because ActializeTarget reads
 * it to choose between these paths.
 */
using UnityEngine;
using Assets.Scripts.Logic.Battle.TowerDefense.Controlled.Weaponry;

public class MissileProjectile : Projectile
{
    /// <summary>
    /// Half-width of the random box around the target for zero-damage shots: x and z vary by up to
    /// this much either way, y only upward.
    /// </summary>
    protected const float DISPERSION_OF_TARGET_POSITION = 10.0f;
	
		private ParticleSystem[] fxSystems;
    private float damageValue;

    private ObvoNexGameObject TargetObject;

    protected override void CommonInit()
    {
        base.CommonInit();

        // The effects start stopped; Launch plays them and OnMoverDone stops them, so their
        // particles drain during the explosion.
        fxSystems = components.own.GetComponentsInChildren<ParticleSystem>();

        foreach (ParticleSystem ps in fxSystems)
        {
            ps.Stop();
        }

        // The projectile is kept out of the checksum until Launch, and OnMoverDone removes it
        // again, so only the flight counts.
        IncludeInCheckSum = false;
    }

    public override void MyFixedUpdate()
    {
        base.MyFixedUpdate();

        if (ProjectileState == ProjectileInternalState.Exploding)
        {
            // The flag is true while effects still run: any live particle or, with no particle
            // systems, a playing animation.
            bool isDone = false;

            if (fxSystems.Length == 0)
            {
                isDone = animation != null && animation.isPlaying;
            }
            else
            {
                foreach (ParticleSystem ps in fxSystems)
                {
                    isDone = isDone || ps.particleCount > 0;
                }
            }

            // The projectile is finished and hidden only once nothing is still running, with the
            // animation reset to Idle.
            if (!isDone)
            {
                ProjectileState = ProjectileInternalState.Done;
                GameObjectUtils.SetVisibleRecursively(components.own, false);
                if (animation != null)
                {
                    animation.Play("Idle");
                }
            }
        }
    }
	
	public void SetTargetObject ( ObvoNexGameObject _TargetObject)
	{
		TargetObject = _TargetObject;
		ActializeTarget ();
	}
    

    public override void Launch(ShooterController launcher)
    {
        IncludeInCheckSum = true;
        base.Launch(launcher);

        ProjectileState = ProjectileInternalState.Flying;

        GameObjectUtils.SetVisibleRecursively(components.own, true);

        // The mover follows the target by default; the ActializeTarget call at the end may swap
        // that for a fixed scattered point.
        ReplaceMover<SimpleFollowerMover>();
        SimpleFollowerMover mover = GetMover() as SimpleFollowerMover;
        if (mover != null )
        {
					mover.SetObjectToFollow(TargetObject);
				}
				 

        Activate();

        if (animation != null)
        {
            animation.Play("Fire");
        }

        foreach (ParticleSystem ps in fxSystems)
        {
            ps.Play();
        }
				
				ActializeTarget ();
    }
		private void ActializeTarget()
		{
			if (TargetObject != null)
			{
				// A zero damage value makes the missile stop following and fly to a random point
				// instead. For a target at (100, 0, 50), x lands in 90 to 110, y in 0 to 10 and z
				// in 40 to 60.
				if (damageValue == 0 )
				{
            SimpleFollowerMover mover = GetMover() as SimpleFollowerMover;
            if (mover != null)
            {
	            mover.SetObjectToFollow(null);
	            Vector3 preredPositionOffither = TargetObject.GetSimulationPosition();
	            preredPositionOffither.x = Random.Range(preredPositionOffither.x - DISPERSION_OF_TARGET_POSITION, preredPositionOffither.x + DISPERSION_OF_TARGET_POSITION);
	            preredPositionOffither.y = Random.Range(preredPositionOffither.y, preredPositionOffither.y + DISPERSION_OF_TARGET_POSITION);
	            preredPositionOffither.z = Random.Range(preredPositionOffither.z - DISPERSION_OF_TARGET_POSITION, preredPositionOffither.z + DISPERSION_OF_TARGET_POSITION);
	            mover.SetDestination(preredPositionOffither);
            }
        }
				else
				{
					SimpleFollowerMover mover = GetMover() as SimpleFollowerMover;
		            if (mover != null)
		            {
		            	mover.SetObjectToFollow(TargetObject);
					}
        }
			}
		}
    protected override void OnMoverDone()
    {
        base.OnMoverDone();

        ReplaceMover<DoNothingMover>();
        State = ObjectState.Idle;

        if (TargetObject != null)
        {
            TargetObject.TakeDamage(damageValue, GetLauncher().GetOwner().GetOwner(),null);
        }

        IncludeInCheckSum = false;

        ProjectileState = ProjectileInternalState.Exploding;
        // With no particle systems the Boom clip is the explosion; otherwise stopping the systems
        // lets the live particles fade, which MyFixedUpdate watches for.
        if (fxSystems.Length == 0)
        {
            if (animation != null)
            {
                animation.Play("Boom");
            }
        }
        else
        {
            foreach (ParticleSystem ps in fxSystems)
            {
                ps.Stop();
            }
        }
    }

    public void SetDamageValue(float _value)
    {
        damageValue = _value;
    }
}
