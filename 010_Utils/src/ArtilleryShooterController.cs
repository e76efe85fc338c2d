/*
 * Fires two artillery projectiles per attack cycle, one from a left anchor and one from a right
 * anchor, both found by name under the owner. AttachProjectile fetches both projectiles, parks
 * them hidden at the anchors and resets both delay counters. ProcessProjectileLaunch advances the
 * counters, and ProcessAnimate launches each projectile still held once its counter reports ready.
 * A launch places the projectile in the world, aims it at a scattered point near the target and
 * empties that slot. StopFire, Reset and disabling detach any projectile that has not left yet.
 */
using UnityEngine;
using Assets.Scripts.Logic.Battle.TowerDefense.Controlled.Weaponry;

public class ArtilleryShooterController : ProjectilesShooterController
{
	private static readonly string leftProjectileAnchorName = "FX_Fire_l";
	private static readonly string rightProjectileAnchorName = "FX_Fire_r";
	
	
	private Transform ownerTf;
	private Transform leftProjectileAnchorTf;
	private Transform rightProjectileAnchorTf;
	
	private ParticleSystem[] fxSystems;
	
	private ArtilleryProjectile leftProjectile;
	private ArtilleryProjectile rightProjectile;
	
	/// <summary>
	/// The right slot gets a larger default delay than the left one, so the two projectiles are
	/// staggered.
	/// </summary>
	private FixedDelayProcessor leftLaunchDelay = new FixedDelayProcessor(0.4f);
	private FixedDelayProcessor rightLaunchDelay = new FixedDelayProcessor(0.8f);

	
	public float LeftLaunchDelay 
	{ 
		get { return leftLaunchDelay.Delay; }
		// The setter replaces the whole processor object instead of changing the delay on the
		// existing one.
		set { leftLaunchDelay = new FixedDelayProcessor(value); }
	}
	
	public float RightLaunchDelay 
	{ 
		get { return rightLaunchDelay.Delay; }
		set { rightLaunchDelay = new FixedDelayProcessor(value); }
	}
	
	public ScatteringFieldWithObjectsCollection Scattering {get; set;}
	
	
	public override void SetComponents(GoComponentsContainer ownerComponents)
	{
		base.SetComponents(ownerComponents);
		
		ownerTf = ownerComponents.ownTf;
		// Anchors are looked up among the owner's children whether or not they are active.
		leftProjectileAnchorTf = GameObjectUtils.FindInChildren(ownerTf.gameObject, leftProjectileAnchorName, activeOnly: false).transform;
		rightProjectileAnchorTf = GameObjectUtils.FindInChildren(ownerTf.gameObject, rightProjectileAnchorName, activeOnly: false).transform;
		
		// Muzzle effects are collected only from the first weapon object, and ProcessReady plays
		// them.
		fxSystems = ownerComponents.weapons[0].GetComponentsInChildren<ParticleSystem> ();
		// These calls restore the defaults, overriding any values set through the properties
		// before SetComponents.
		LeftLaunchDelay = 0.4f;
		RightLaunchDelay = 0.8f;
	}
	
	protected override bool TryToShoot()
	{
		// This advances the launch counters only in the Fire state. It always returns false,
		// because the actual launches happen in ProcessAnimate.
		if (state == ShooterState.Fire)
		{
			ProcessProjectileLaunch();
		}			

		return false;
	}

	public override void StopFire()
	{
		base.StopFire();
		DetachAll();
	}

	protected override void ProcessProjectileLaunch()
	{
		base.ProcessProjectileLaunch();
		
		leftLaunchDelay.FixedUpdate();
		rightLaunchDelay.FixedUpdate();
	}
	
	protected override void ProcessReady()
	{
		base.ProcessReady();
		// The effects play only when the owner's owner reports that it is visible.
		if(GetOwner().GetOwner().IsVisible())
		{
			foreach (ParticleSystem fxSystem in fxSystems)
				fxSystem.Play();
		}
	}
	
	protected override void ProcessAnimate()
	{
		base.ProcessAnimate();
		
		// A slot is launched at most once per attach, because LaunchArtilleryProjectile sets the
		// held reference to null.
		if (leftProjectile != null && leftLaunchDelay.Check())
			LaunchArtilleryProjectile(ref leftProjectile);
			
		if (rightProjectile != null && rightLaunchDelay.Check())
			LaunchArtilleryProjectile(ref rightProjectile);
	}
	
	protected override bool AttachProjectile()
	{		
		// Both slots must be empty before a new pair is attached; a leftover projectile throws
		// instead of being overwritten.
		if (leftProjectile != null || rightProjectile != null)
			throw new System.Exception("Artillery projectile was not detached properly.");
		
		leftProjectile = AttachArtilleryProjectile(leftProjectileAnchorTf);
		rightProjectile = AttachArtilleryProjectile(rightProjectileAnchorTf);
		
		leftLaunchDelay.Reset();
		rightLaunchDelay.Reset();
		
		return true;
	}
	
	private ArtilleryProjectile AttachArtilleryProjectile(Transform anchor)
	{
		// With id 0 this requests the key "artilleryProjectile0" from the projectiles controller.
		string projectileName = GetProjectileName(0);
		var projectile = BattleControllers.GetProjectilesController().GetObjectForKey(projectileName) as ArtilleryProjectile;
		projectile.transform.parent = anchor;
		projectile.transform.localPosition = Vector3.zero;
		projectile.transform.localRotation = Quaternion.identity;
		
		// The projectile stays hidden while it waits at its anchor for its delay.
		GameObjectUtils.SetVisibleRecursively(projectile.gameObject, visible:false);
		
		return projectile;
	}
	
	protected override bool LaunchProjectile ()
	{
		// Reports success without launching anything; the real launch is timed per slot in
		// ProcessAnimate.
		return true;
	}
	
	/// <summary>
	/// The slot is passed by ref so that clearing it at the end empties the caller's field.
	/// </summary>
	private void LaunchArtilleryProjectile(ref ArtilleryProjectile projectile)
	{
		GameWorld.GetInstance().PlaceObject(projectile.gameObject);
		
		Quaternion projOrientation = projectile.transform.rotation;
		// The launch pitch is the x Euler angle the projectile inherited from its anchor.
		projectile.InitialAngle = projOrientation.eulerAngles.x;
		
		projectile.Launch(this);
		// The handler unsubscribes itself once the projectile reports done, so each launch leaves
		// no subscription behind.
		projectile.ProjectileDoneObserver.Subscribe(OnProjectileFreed);
		projectile.BattleLayerMask = GetOwner().GetReachableBattleLayerMask();
		
		Vector3 targetPosition = GetTarget().GetSimulationPosition();
		// The scattering object chooses the actual impact point around the target's simulation
		// position, with a zero offset.
		Vector3 destTarget = Scattering.GetNextPoint(targetPosition, Vector3.zero);
		projectile.GetMover().SetDestination(destTarget);
		
		projectile = null;
	}
	
	private void OnProjectileFreed(Projectile proj)
	{
		proj.ProjectileDoneObserver.UnSubscribe(OnProjectileFreed);
	}
	
	public override void Enable(bool value, bool animated = true)
	{
		// A reversed request during a transition returns straight to the resting state. For
		// example, enabling while StartTransitionDisabling gives Idle without playing any clip.
		if (value && state == ShooterState.StartTransitionDisabling)
		{
			state = ShooterState.Idle;
		}
		else if (!value && state == ShooterState.StartTransitionEnabling)
		{
			state = ShooterState.Disabled;
		}
		else if (value && state == ShooterState.Disabled)
		{
			// The activation clip is used only if it exists and animation is requested; otherwise
			// the shooter goes straight to Idle.
			if (shooterAnimation[activationAnimationClipName] != null && animated)
			{
				state = ShooterState.StartTransitionEnabling;
			}
			else
			{
				state = ShooterState.Idle;
			}
		}
		else if (!value && Enabled)
		{
			if (shooterAnimation[deactivationAnimationClipName] != null && animated)
			{
				state = ShooterState.StartTransitionDisabling;
			}
			else
			{
				state = ShooterState.Disabled;
			}
		}
		// Every disable request detaches held projectiles, even when no branch above changed the
		// state.
		if (!value)
		{
			DetachAll();
		}
	}
	
	private void DetachAll()
	{
		if (leftProjectile != null) 
		{
			leftProjectile.Detach();
			leftProjectile = null;
		}		
		
		if (rightProjectile != null)
		{
			rightProjectile.Detach();
			rightProjectile = null;
		}
	}
	
	protected override string GetProjectileName(int id)
	{
		// For example, id 0 yields "artilleryProjectile0".
		return "artilleryProjectile" + id;
	}
	
	public override void Reset ()
	{
		base.Reset ();
		
		DetachAll();
	}
}
