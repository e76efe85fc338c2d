/*
 * Fires pooled missiles one at a time from numbered attach nodes on the owner. SetComponents
 * collects the nodes and the smoke effects. AttachProjectile hangs a missile on the node picked by
 * Scattering's next index. LaunchProjectile places that missile in the world and sends it to the
 * target position, offset by the same scattering index. attachedProjectiles holds the missile
 * waiting on the launcher, and projectiles tracks launched missiles until each one reports that it
 * is done. TryToShoot calls the base launch step only in the Fire state.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Logic.Battle.TowerDefense.Controlled.Weaponry;

public class MissileLauncherShooterController : ProjectilesShooterController {
	/// <summary>
	/// Node names are this prefix plus a three-digit counter: 1 gives "001", 12 gives "012".
	/// </summary>
	private const string PROJECTILE_ATTACH_NODE_PREFIX = "missile_atach";

	private List<MissileLauncherProjectile> projectiles;
	private List<MissileLauncherProjectile> attachedProjectiles;
	private List<GameObject> projectileAttachNodes = new List<GameObject>();
	/// <summary>
	/// The node index used by the last attach, and -1 before the first one. LaunchProjectile reuses
	/// it for the destination offset and to pick which side's smoke plays.
	/// </summary>
	private int currentScatteringIndex = -1;
	private Transform ownerTf;
	private float projectileVelocity;

	public MissileLauncherShooterController() :
			base() {
		projectiles = new List<MissileLauncherProjectile>();
		attachedProjectiles = new List<MissileLauncherProjectile>();
		projectileVelocity = 0.0f;
		
		activationAnimationClipName = "Activation";
		deactivationAnimationClipName = "DeActivation";
		fireAnimationName = string.Empty;
	}

	// MISSILE LAUNCHER SHOOTING
	public ScatteringFieldWithObjectsCollection Scattering {
		get;
		set;
	}

	public override float ProjectileMaxVelocity {
		get { return projectileVelocity; }
		set { projectileVelocity = value; }
	}

	private Animation launchSmokeAnimationLeft;
	private Animation launchSmokeAnimationRight;
	private ParticleSystem launchSmokePSLeft;
	private ParticleSystem launchSmokePSRight;

	protected void EnumerateProjectileAttachNodes() {
		projectileAttachNodes.Clear();
		int i = 1;
		// Counts up from 1 and stops at the first missing number. With nodes 001, 002 and 004,
		// only two nodes are kept.
		while (true) {
			string attachNodeName = PROJECTILE_ATTACH_NODE_PREFIX + i.ToString("D3");
			GameObject attachNode = GameObjectUtils.FindInChildren(ownerTf.gameObject, attachNodeName, true);
			if (attachNode == null) {
				break;
			}
			
			projectileAttachNodes.Add(attachNode);
			++i;
		}
	}

	// IShooter impl
	public override void SetComponents(GoComponentsContainer ownerComponents) {
		base.SetComponents(ownerComponents);
		// With no shooter animation, Enable's animation checks take the non-animated branches,
		// switching straight between Idle and Disabled.
		shooterAnimation = null;
		ownerTf = ownerComponents.ownTf;
		EnumerateProjectileAttachNodes();
		GameObject effectObj = GameObjectUtils.FindInChildren(ownerComponents.own, "FX_missile_launcher_left_start", true);
		if (effectObj != null) {
			launchSmokeAnimationLeft = effectObj.GetComponent<Animation>();
		}
		effectObj = GameObjectUtils.FindInChildren(ownerComponents.own, "FX_missile_launcher_right_start", true);
		if (effectObj != null) {
			launchSmokeAnimationRight = effectObj.GetComponent<Animation>();
		}
		launchSmokeAnimationLeft = launchSmokeAnimationRight = null;

		effectObj = GameObjectUtils.FindInChildren(ownerComponents.own, "PS_shot_L", true);
		if (effectObj != null) {
			launchSmokePSLeft = effectObj.GetComponentInChildren<ParticleSystem>();
		}
		
		effectObj = GameObjectUtils.FindInChildren(ownerComponents.own, "PS_shot_R", true);
		if (effectObj != null) {
			launchSmokePSRight = effectObj.GetComponentInChildren<ParticleSystem>();
		}
	}

	// ProjectilesShooterBase impl
	protected override bool TryToShoot() {
		if (state == ShooterState.Fire) {
			ProcessProjectileLaunch();
		}
		// Returns false whether or not a launch step ran.
		return false;
	}

	public override void StopFire() {
		base.StopFire();
		// Held missiles are only hidden here. AttachProjectile makes them visible again instead of
		// drawing new ones.
		for (int i = 0, iSize = attachedProjectiles.Count; i < iSize; ++i) {
			attachedProjectiles[i].SetVisible(false);
		}
	}

	protected override bool AttachProjectile() {
		// A new missile comes from the pool only when none is held, so at most one waits on the
		// launcher.
		if (attachedProjectiles.Count == 0) {
			string poolName = GetProjectileName(0);
			MissileLauncherProjectile proj = BattleControllers.GetProjectilesController().GetObjectForKey(poolName) as MissileLauncherProjectile;
			proj.BattleLayerMask = GetOwner().GetReachableBattleLayerMask();
			// The scattering index doubles as the node index, so it must stay below the node
			// count.
			currentScatteringIndex = Scattering.GetNextIndex();
			proj.Attach(projectileAttachNodes[currentScatteringIndex].transform);
			projectiles.Add(proj);
			attachedProjectiles.Add(proj);
		}
		else {
			for (int i = 0, iSize = attachedProjectiles.Count; i < iSize; ++i) {
				attachedProjectiles[i].SetVisible(true);
			}
		}
		return true;
	}

	protected override bool LaunchProjectile() {
		// Expects AttachProjectile to have run, since it reads the first held missile.
		MissileLauncherProjectile projectile = attachedProjectiles[0];
		GameWorld.GetInstance().PlaceObject(projectile.gameObject, null);

		Quaternion rot = projectile.transform.rotation;
		// Records the missile's pitch (the euler x angle) as it leaves the node.
		projectile.InitialAngle = rot.eulerAngles.x;

		projectile.Launch(this);
		projectile.ProjectileDoneObserver.Subscribe(OnProjectileFreed);

		// Calc destination position offset by scattering
		Vector3 targetPos = GetTarget().GetSimulationPosition();
		Vector3 destPosition = Scattering.GetPointByIndex(currentScatteringIndex, targetPos, Vector3.zero);

		projectile.GetMover().SetDestination(destPosition);

		// Clear attached missiles list. 
		// In this case detaching of projectiles is a responsibility of projectile itself.
		attachedProjectiles.Clear();

		bool showEffect = GetOwner().GetOwner().IsVisible();
		if (showEffect) {
			// The node list is split in halves. With 6 nodes, Count / 2 is 3, so indices 0 to 2
			// play the right-side smoke and 3 to 5 the left. The two conditions are complementary,
			// so exactly one side plays.
			if (currentScatteringIndex < projectileAttachNodes.Count / 2) {
				if (launchSmokeAnimationRight != null) {
					launchSmokeAnimationRight.Play ();
				}
				if (launchSmokePSRight != null) {
					launchSmokePSRight.Play ();
				}
			}
			if (currentScatteringIndex >= projectileAttachNodes.Count / 2) {
				if (launchSmokeAnimationLeft != null) {
					launchSmokeAnimationLeft.Play();
				}
				if (launchSmokePSLeft != null) {
					launchSmokePSLeft.Play ();
				}
			}
		}

		return true;
	}

	private void OnProjectileFreed(Projectile proj) {
		// The handler unsubscribes itself first, so it runs once per launch.
		proj.ProjectileDoneObserver.UnSubscribe(OnProjectileFreed);
		MissileLauncherProjectile missileProj = proj as MissileLauncherProjectile;
		projectiles.Remove(missileProj);
	}

	public override void Enable(bool value, bool animated = true) {
		EnableNoBaseCall(value, animated);
		// Enabling during a disabling transition cancels it to Idle, and disabling during an
		// enabling transition cancels it to Disabled.
		if (value && state == ShooterState.StartTransitionDisabling) {
			state = ShooterState.Idle;
		} else if (!value && state == ShooterState.StartTransitionEnabling) {
			state = ShooterState.Disabled;
		} else if (value == true && state == ShooterState.Disabled) { // From disabled to enable state
			if (shooterAnimation != null && shooterAnimation[activationAnimationClipName] != null && animated) {
				state = ShooterState.StartTransitionEnabling;
			}
			else {
				state = ShooterState.Idle;
			}
		}
		else if (!value && Enabled) { // From enabled to disabled state
			if (shooterAnimation != null && shooterAnimation[deactivationAnimationClipName] != null  && animated) {
				state = ShooterState.StartTransitionDisabling;
			}
			else {
				state = ShooterState.Disabled;
			}
		}
	}

	public void RemoveAllAttachedMissiles() {
		foreach (MissileLauncherProjectile proj in attachedProjectiles) {
			proj.Detach();
		}
		attachedProjectiles.Clear();
	}

	public override void PostProcess() {
		// While disabled, every PostProcess detaches any held missile before the base
		// post-processing runs.
		if (!Enabled) {
			RemoveAllAttachedMissiles();
		}
		base.PostProcess();
	}

	protected override string GetProjectileName(int id) {
		// For example, id 0 gives the pool key "missileLauncherProjectile0".
		return "missileLauncherProjectile" + id.ToString();
	}

	public int MissileAttachNodesCount {
		get { return projectileAttachNodes.Count; }
	}
}
