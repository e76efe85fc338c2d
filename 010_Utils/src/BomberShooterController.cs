/*
 * Drops bombs at a position instead of firing at an object. The object overload of SetTarget only
 * clears targetRef, and the Vector3? overload stores the drop point and returns the shooter to
 * Idle. AttachProjectile fetches a bomb and attaches it to the first weapon base. LaunchProjectile
 * releases the bomb straight down and counts it against MaxShootsInRound. StopFire resets both the
 * count and the drop point.
 */
using UnityEngine;
using Assets.Scripts.Logic.Battle.TowerDefense.Controlled.Weaponry;

public class BomberShooterController : ProjectilesShooterController
{
	protected Vector3? bombDropPoint;
	private BombProjectile bomb;
	private Transform bombRoot;
	/// <summary>
	/// Counts bombs launched in the current round. Only StopFire resets it.
	/// </summary>
	private int shootsDone;
	
	public override int MaxShootsInRound {get; set;}
	
	public BomberShooterController()
	{
		bombDropPoint = null;
		shootsDone = 0;
	}
	
	public override void SetComponents(GoComponentsContainer ownerComponents)
	{
		base.SetComponents(ownerComponents);
		bombRoot = ownerComponents.weaponBasesTfDummy[0];
		
		shooterAnimation = null;
	}
	
	public override void SetTarget(ObvoNexGameObject target, bool forceSet = false) 
	{
		// Object targets are ignored, so HasTarget depends only on bombDropPoint.
		targetRef = null;
	}
	
	public void SetTarget(Vector3? target)
	{
		bombDropPoint = target;
		state = ShooterState.Idle;
	}
	
	public override bool HasTarget()
	{
		return bombDropPoint != null;
	}
	
	public Vector3? GetBombingTarget()
	{
		return bombDropPoint;
	}
	
	public override void StopFire()
	{
		base.StopFire();
		shootsDone = 0;
		bombDropPoint = null;
	}

	protected override bool TryToShoot()
	{
		if (state == ShooterState.Fire)
		{
			ProcessProjectileLaunch();
		}			

		return false;
	}
	
	protected override bool AttachProjectile()
	{
		// Once the count reaches the limit, both attaching and launching refuse to run. For
		// example, with a limit of 3 the fourth attach returns false until StopFire resets the
		// count.
		if (shootsDone >= MaxShootsInRound)
			return false;
		
		string projectileName = GetProjectileName(0);
		bomb = BattleControllers.GetProjectilesController().GetObjectForKey(projectileName) as BombProjectile;
		bomb.BattleLayerMask = GetOwner().GetReachableBattleLayerMask();
		bomb.Attach(bombRoot);
		return true;
	}

	protected override bool LaunchProjectile()
	{
		if (shootsDone >= MaxShootsInRound)
			return false;
		
		// The count goes up before the bomb is placed, so each successful launch counts exactly
		// once.
		++shootsDone;
		
		GameWorld.GetInstance().PlaceObject(bomb.gameObject);
		
		bomb.SetOwnCardId(ownCardId);
		bomb.Launch(this);
		bomb.ProjectileDoneObserver.Subscribe(OnBombFreed);
		
		// The bomb falls vertically from the current position of the weapon base to just above the
		// lowest y of the terrain bounds (min.y + 0.01).
		Vector3 bombTarget = bombRoot.position;
		bombTarget.y = BattleControllers.GetTerrainController().GetTerrainBounds().min.y + 0.01f;
		bomb.GetMover().SetDestination(bombTarget);
		
		return true;
	}
	
	private void OnBombFreed(Projectile proj)
	{
		proj.ProjectileDoneObserver.UnSubscribe(OnBombFreed);
	}
	
	protected override string GetProjectileName(int id)
	{
		// For example, id 0 yields "bomb0".
		return "bomb" + id;
	}
}
