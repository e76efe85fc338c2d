/*
 * Drives one weapon slot of an owner object. It pairs a ShooterController, which holds the target
 * and fires, with a TargetScanner, which finds candidates. Two GameObjectRotators turn dummy
 * transforms, and those rotations are copied onto the visible transforms. Target acquire, loss,
 * lock and unlock are reported through observers. Setup order matters: SetOwner and DataIndex
 * first, then SetComponents, which creates the shooter, rotators and scanner, then SetParams,
 * whose setters use all three. Each physics step runs PreFixedUpdate, FixedUpdate and
 * PostFixedUpdate, while Update advances the rotation and shooting animation.
 */
using System;
using UnityEngine;

public class WeaponController
{
	protected readonly Observer<WeaponController> targetAcquiredObserver;
	protected readonly Observer<WeaponController> targetLockedObserver;
	protected readonly Observer<WeaponController> targetUnlockedObserver;
	protected readonly Observer<WeaponController> targetLostObserver;
    protected readonly Observer<WeaponController> shootVisualsStartedObserver = new Observer<WeaponController>();

	/// <summary>
	/// Filled by SetParams and checked by SetTarget to reject targets on layers this weapon cannot
	/// reach. It is also pushed into the scanner.
	/// </summary>
	protected int reachableBattleLayersMask;

	/// <summary>
	/// Weakly held, so GetOwner returns null once the owner is gone; GetDamageModificator falls
	/// back to 1 in that case.
	/// </summary>
	protected WeakReference ownerRef;
    protected GoComponentsContainer ownerComponents;

	// дистанция у которой мы останавливаемся и начинаем стрелять
    protected float fireRange;
	protected float minFireRange;
	/// <summary>
	/// These squared values are only stored here; CanTargetBeReachedByFire compares plain distances
	/// against FireRange and MinFireRange.
	/// </summary>
	protected float squareFireRange;
	protected float squareMinFireRange;

	// дистанция в которой мы замечаем противника
    protected float attentionRange;
	protected float minAttentionRange;

    /// <summary>
    /// Changed only through SetState, which raises the lock or unlock observers on transitions.
    /// </summary>
    protected WeaponState state;

    protected GameObjectRotator xRotator;
    protected GameObjectRotator yRotator;

    protected TargetScanner scanner;
    protected ShooterController shooter;
	private Attributes.WeaponType weaponType;

	private string ownCardId;

	public WeaponController()
	{
		targetAcquiredObserver = new Observer<WeaponController>();
		targetLockedObserver = new Observer<WeaponController>();
		targetUnlockedObserver = new Observer<WeaponController>();
		targetLostObserver = new Observer<WeaponController>();
	    state = WeaponState.Seek;
	}

	public Observer<WeaponController> ShootVisualsStartedObserver
	{
		get { return shootVisualsStartedObserver; }
	}

	public Observer<WeaponController> TargetAcquiredObserver
	{
		get { return targetAcquiredObserver; }
	}

	public Observer<WeaponController> TargetLockedObserver
	{
		get { return targetLockedObserver; }
	}

	public Observer<WeaponController> TargetUnlockedObserver
	{
		get { return targetUnlockedObserver; }
	}

	public Observer<WeaponController> TargetLostObserver
	{
		get {return targetLostObserver;}
	}

    public void SetOwner(ObvoNexGameObject owner)
    {
        ownerRef = new WeakReference(owner);
    }

	public float GetDamageModificator()
	{
		float damageModificator = 1f;

		ObvoNexGameObject ownerGO = GetOwner();

		if (ownerGO != null)
		{
			damageModificator = ownerGO.GetDamageModificator();
		}

		return damageModificator;
	}

	/// <summary>
	/// Needs the scanner, so it must come after SetComponents. Only the scanner's mask changes;
	/// SetTarget keeps checking the mask stored by SetParams.
	/// </summary>
	public virtual void SetReachableBattleLayers(Attributes.BattleLayer[] _reachableBattleLayers)
	{
		scanner.ReachableBattleLayersMask = Attributes.GetMaskByBattleLayers(_reachableBattleLayers);
	}

	public int GetReachableBattleLayerMask()
	{
	    return scanner.ReachableBattleLayersMask;
	}

    /// <summary>
    /// Call this after SetComponents, because the setters below dereference the rotators, the
    /// shooter and the scanner. For example, FireRange 10 gives SquareFireRange 100.
    /// </summary>
    public void SetParams(WeaponConfigurator _wc, AudioEventsController AC = null)
    {
        AngularVelocity = _wc.AngularVelocity;
        FireRange = _wc.FireRange;
		MinFireRange = _wc.MinFireRange;
        SquareFireRange = _wc.FireRange * _wc.FireRange;
		SquareMinFireRange = _wc.MinFireRange * _wc.MinFireRange;
        AttentionRange = _wc.AttentionRange;
        MinAttentionRange = _wc.MinAttentionRange;
        ReloadTime = _wc.ReloadTime;
        Damage = _wc.Damage;
	    reachableBattleLayersMask = Attributes.GetMaskByBattleLayers(_wc.reachableBattleLayers);
		weaponType = _wc.weaponType;
        DelayBetweenShootsInRound = _wc.DelayBetweenShootsInRound;
        MaxShootsInRound = _wc.MaxShootsInRound;

	    // Overrides whatever mask the scanner had, including one set earlier through
	    // SetReachableBattleLayers.
	    scanner.ReachableBattleLayersMask = reachableBattleLayersMask;
	    shooter.HitMarkerPrefabsNames = _wc.hitPrefabsNames;
        shooter.MaxShootsInRound = _wc.MaxShootsInRound;
        shooter.AC = AC;
    }

    public ObvoNexGameObject GetOwner()
    {
        return ownerRef.Target as ObvoNexGameObject;
    }

    public void ReplaceShooterController<TShooterClass>() where TShooterClass : ShooterController, new()
    {
        ShooterController newShooter = new TShooterClass();
        // On the first call from SetComponents the previous shooter is null.
        newShooter.Assign(shooter);
        newShooter.WeaponIndex = DataIndex;
        newShooter.SetOwner(this);
        newShooter.SetComponents(ownerComponents);

        // The observer subscription moves from the old shooter to the new one, so only the current
        // shooter's visuals are forwarded.
        if (shooter != null)
        {
            shooter.ShootVisualsStartedObserver.UnSubscribe(OnShootVisualsStarted);
        }

        shooter = newShooter;

        shooter.ShootVisualsStartedObserver.Subscribe(OnShootVisualsStarted);
    }

    public void ReplaceTargetScanner<TScannerClass>() where TScannerClass : TargetScanner, new()
    {
        TargetScanner newScanner = new TScannerClass();
        newScanner.ColliderIndex = DataIndex;
        newScanner.SetOwner(this);
        newScanner.SetComponents(ownerComponents);

        // On the very first call there is no scanner yet, so no mask is copied; SetComponents sets
        // the mask right after.
        if (scanner != null)
        {
            newScanner.ReachableBattleLayersMask = GetReachableBattleLayerMask();
        }

        // If SetParams has not run yet these ranges are still 0; the AttentionRange setters push
        // real values later.
        newScanner.SetScanningRange(attentionRange);
        newScanner.SetMinScanningRange(minAttentionRange);

        scanner = newScanner;
    }

    public virtual void SetComponents(GoComponentsContainer components)
    {
        ownerComponents = components;

        ReplaceShooterController<ShooterController>();

        // The rotators drive the dummy transforms for this DataIndex. NearlyDoneThreshold is one
        // fixed step of rotation: with AngularVelocity 180 and fixedDeltaTime 0.02 it is 3.6.
        xRotator = new GameObjectRotator(ownerComponents.weaponsTfDummy[DataIndex], MathUtils.CartesianAxis.NX);
        xRotator.NearlyDoneThreshold = xRotator.AngularVelocity * Time.fixedDeltaTime;
        yRotator = new GameObjectRotator(ownerComponents.weaponBasesTfDummy[DataIndex], MathUtils.CartesianAxis.Y);
        yRotator.NearlyDoneThreshold = yRotator.AngularVelocity * Time.fixedDeltaTime;

        ReplaceTargetScanner<TargetScanner>();
	    scanner.ReachableBattleLayersMask = reachableBattleLayersMask;
    }

    public virtual void Reset() {}

	public float AngularVelocity
    {
        get
        {
            return xRotator.AngularVelocity;
        }
        set
        {
            xRotator.AngularVelocity = yRotator.AngularVelocity = value;
            // The threshold is recomputed so that the lock tolerance keeps pace with the new
            // speed.
            xRotator.NearlyDoneThreshold = value * Time.fixedDeltaTime;
            yRotator.NearlyDoneThreshold = value * Time.fixedDeltaTime;
        }
    }

    public virtual float FireRange
    {
        get
        {
            return fireRange;
        }
        set
        {
            fireRange = value;
        }
    }

	public virtual float MinFireRange
	{
		get
		{
			return minFireRange;
		}
		set
		{
			minFireRange = value;
		}
	}

	public virtual float SquareFireRange
	{
		get
		{
			return squareFireRange;
		}
		set
		{
			squareFireRange = value;
		}
	}

	public virtual float SquareMinFireRange
	{
		get
		{
			return squareMinFireRange;
		}
		set
		{
			squareMinFireRange = value;
		}
	}

	public virtual float AttentionRange
	{
		get
		{
			return attentionRange;
		}
		set
		{
			attentionRange = value;

			if (scanner != null)
			{
				scanner.SetScanningRange(attentionRange);
			}
		}
	}

    public virtual float MinAttentionRange
    {
        get
        {
            return minAttentionRange;
        }
        set
        {
            minAttentionRange = value;

			if (scanner != null)
			{
            	scanner.SetMinScanningRange(minAttentionRange);
			}
        }
    }

    /// <summary>
    /// These values live on the shooter, so a later ReplaceShooterController keeps them only if
    /// Assign carries them over.
    /// </summary>
    public float ReloadTime
    {
        get
        {
            return shooter.ReloadTime;
        }
        set
        {
            shooter.ReloadTime = value;
        }
    }

    public float Damage
    {
        get
        {
            return shooter.Damage;
        }
        set
        {
            shooter.Damage = value;
        }
    }

    public float DelayBetweenShootsInRound
    {
        get
        {
            return shooter.DelayBetweenShootsInRound;
        }
        set
        {
            shooter.DelayBetweenShootsInRound = value;
        }
    }

    public int MaxShootsInRound
    {
        get
        {
            return shooter.MaxShootsInRound;
        }
        set
        {
            shooter.MaxShootsInRound = value;
        }
    }

	public Attributes.WeaponType WeaponType
	{
		get
		{
			return weaponType;
		}
	}

    public ObvoNexGameObject GetTarget()
    {
        ObvoNexGameObject target = shooter.GetTarget();

        return target;
    }

    public bool CanLooseTargetByDistance()
    {
        return scanner.TargetCanBeLostByDistance;
    }

	public string OwnCardId
	{
		get
		{
			return ownCardId;
		}
		set
		{
			ownCardId = value;
			if (shooter != null)
			{
				shooter.OwnCardId = value;
			}
		}
	}

	// accepts null to drop the target
    public virtual void SetTarget(ObvoNexGameObject target, bool canLooseByDistance = false)
    {
        // A target on an unreachable layer is silently ignored, and the current target stays.
        if (target != null && (reachableBattleLayersMask & target.BattleLayerMask) == 0)
            return;

        bool targetWasLost = false;

        if (target == null)
        {
            // выбросить цель
            if (HasTarget(true))
            {
                GetTarget().OutOfOrderObserver.UnSubscribe(OnTargetDeath);
                targetWasLost = true;
                // Once the target is dropped, the next target can be lost by distance again unless
                // the caller says otherwise.
                scanner.TargetCanBeLostByDistance = true;
            }

            shooter.SetTarget(null);
            SetState(WeaponState.Seek);

            if (targetWasLost)
            {
                targetLostObserver.RaiseEvent(this);
            }
        }
        else
        {
            if (HasTarget(true))
            {
                GetTarget().OutOfOrderObserver.UnSubscribe(OnTargetDeath);
                targetWasLost = true;
            }

            // The shooter gets the inverted flag: it is told the target is kept when loss by
            // distance is off.
            shooter.SetTarget(target, !canLooseByDistance);
            // The state resets to Seek; CheckTargetLock moves it to Lock on a later FixedUpdate
            // once the rotators reach the target angles.
            SetState(WeaponState.Seek);

            // When a target is replaced, the loss of the old one is reported before the
            // acquisition of the new one.
            if (targetWasLost)
            {
                targetLostObserver.RaiseEvent(this);
            }

            scanner.TargetCanBeLostByDistance = canLooseByDistance;

            target.OutOfOrderObserver.Subscribe(OnTargetDeath);

            targetAcquiredObserver.RaiseEvent(this);
        }

        // The scanner keeps seeking only while no target is held.
        scanner.EnableSeek(!HasTarget(true));
    }

    /// <summary>
    /// With onlyIfLocked false, nearby candidates seen by the scanner also count, even without a
    /// target.
    /// </summary>
    public bool HasTarget(bool onlyIfLocked = true)
    {
        bool result = shooter.HasTarget();

        if (!result && !onlyIfLocked)
        {
            result = scanner.HasNeighbors();
        }

        return result;
    }

////// mono behaviour

    public virtual void Update()
    {
	    // Rotation advances only while enabled and while battle updates are on. The shooting
	    // animation below runs anyway, staying active while the target is in range and aimed or
	    // while a shot is in progress.
	    if (Enabled && BattleControllers.AreUpdatesEnabled)
	    {
		    RotateWeapon();
		    TiltWeapon();
	    }
	    shooter.AnimateShooting(CanTargetBeReachedByFire() && CanTargetBeLocked(false) || shooter.NowShooted);
    }

    /// <summary>
    /// Completes the rotation step begun in Update before FixedUpdate sets new target angles.
    /// </summary>
    public virtual void PreFixedUpdate()
    {
        if (Enabled)
        {
            FinishWeaponRotation();
            FinishWeaponTilt();
        }
    }

    public virtual void FixedUpdate()
    {
        // The scanner runs even when the weapon is disabled.
        scanner.FixedUpdate();

        if (Enabled)
        {
            ProcessTarget();
            CheckTargetLock();
        }

        // With no target CanTargetBeReachedByFire returns true, so the shooter still processes
        // each step.
        if (CanTargetBeReachedByFire())
        {
            shooter.Process();
        }
    }

    public virtual void PostFixedUpdate()
    {
        shooter.PostProcess();
    }

    protected virtual Transform GetWeaponTransform()
    {
        return ownerComponents.weaponsTfDummy[DataIndex];
    }

	// можем ли мы попасть в данную точку
	public bool CanTargetBeReachedByFire()
	{
		bool canReachTarget = true;

		// Range only matters for targets that can be lost by distance, and it is measured on the
		// horizontal plane. For example, an owner at (0,5,0) and a target at (6,0,8) are 10 apart;
		// with FireRange 10 the target is out of reach, because the limit is exclusive.
		if (HasTarget(true) && scanner.TargetCanBeLostByDistance)
		{

			Vector3 ownerPos = GetOwner().GetSimulationPosition();
	        ownerPos.y = 0f;
	        Vector3 targetPos = GetTarget().GetSimulationPosition();
	        targetPos.y = 0f;

	        float distToTarget = Vector3.Distance(targetPos, ownerPos);

	        if (distToTarget >= FireRange || distToTarget < MinFireRange)
	        {
	            canReachTarget = false;
	        }
        }

		return canReachTarget;
	}

	/// <summary>
	/// Without a reachable target both rotators swing back to angle 0.
	/// </summary>
	protected virtual void ProcessTarget()
    {
        if (HasTarget(true) && Enabled && CanTargetBeReachedByFire())
        {
			Vector2 angles = GetEulerAnglesToTarget();
		    yRotator.SetRotationTowardsAngle(angles.y, Time.fixedDeltaTime);
		    xRotator.SetRotationTowardsAngle(angles.x, Time.fixedDeltaTime);
		}
        else
        {
		    xRotator.SetRotationTowardsAngle(0f, Time.fixedDeltaTime);
		    yRotator.SetRotationTowardsAngle(0f, Time.fixedDeltaTime);
		}
    }

	/// <summary>
	/// The yaw comes from the direction in the owner's root frame, and the pitch from the frame of
	/// the weapon transform's parent. Both angles are Euler angles in the range 0 to 360. Fixed
	/// measures use simulation positions; otherwise object positions are used.
	/// </summary>
	protected virtual Vector2 GetEulerAnglesToTarget(bool useFixedMeasures = true)
	{
		Vector2 angles;

	    ObvoNexGameObject target = GetTarget();

	    // считаем дистанцию между нами и целью
	    Vector3 V = useFixedMeasures ? (target.GetSimulationPosition() - GetOwner().GetSimulationPosition()) : (target.GetObjectPosition() - GetOwner().GetObjectPosition());
	    // переводим вектор в локальные координаты
	    Vector3 localV = MathUtils.CheckHighPrecision(ownerComponents.ownTf.InverseTransformDirection(V));
	    // нормируем вектор
	    localV.Normalize();

	    // получаем кватернион вращения в сторону цели
	    Quaternion rotation = MathUtils.CheckHighPrecision(Quaternion.FromToRotation(Vector3.forward, localV));
	    // рассчитываем угол поворота на этот кватернион
	    angles.y = rotation.eulerAngles.y;

	    localV = MathUtils.CheckHighPrecision(GetWeaponTransform().parent.InverseTransformDirection(V));
	    // нормируем вектор
	    localV.Normalize();

	    // получаем кватернион вращения в сторону цели
	    rotation = MathUtils.CheckHighPrecision(Quaternion.FromToRotation(Vector3.forward, localV));
	    // рассчитываем угол поворота на этот кватернион
	    angles.x = rotation.eulerAngles.x;

		return angles;
	}

	/// <summary>
	/// Lock requires a target and both rotators within NearlyDoneThreshold of the angles to it.
	/// </summary>
	protected virtual void CheckTargetLock()
    {
        if (!HasTarget(true))
        {
            SetState(WeaponState.Seek);
            return;
        }

        if (CanTargetBeLocked())
        {
            SetState(WeaponState.Lock);
        }
        else
        {
            SetState(WeaponState.Seek);
        }
    }

    protected virtual bool CanTargetBeLocked(bool useFixedMeasures = true)
    {
		bool canLock = false;

	    if (HasTarget(true))
	    {
	        Vector2 angles = GetEulerAnglesToTarget(useFixedMeasures);
			canLock = yRotator.IsRotationAngleNearTo(angles.y) && xRotator.IsRotationAngleNearTo(angles.x);
		}

		return canLock;
    }

    protected void RotateWeapon()
    {
        yRotator.Process();
        SyncWeaponRotation();
    }

    protected void FinishWeaponRotation()
    {
        yRotator.Finish();
        SyncWeaponRotation();
    }

    /// <summary>
    /// The rotators turn the dummy transforms; this copies the yaw onto the visible weapon base.
    /// </summary>
    protected virtual void SyncWeaponRotation()
    {
        ownerComponents.weaponBasesTf[DataIndex].localRotation = ownerComponents.weaponBasesTfDummy[DataIndex].localRotation;
    }

    protected void TiltWeapon()
    {
        xRotator.Process();
        SyncWeaponTilt();
    }

    protected void FinishWeaponTilt()
    {
        xRotator.Finish();
        SyncWeaponTilt();
    }

    /// <summary>
    /// Copies the pitch from the dummy weapon transform onto the visible one.
    /// </summary>
    protected virtual void SyncWeaponTilt()
    {
        ownerComponents.weaponsTf[DataIndex].localRotation = ownerComponents.weaponsTfDummy[DataIndex].localRotation;
    }

    public void StartFire()
    {
        // The shooter is told whether the target is currently in range.
        shooter.StartFire(CanTargetBeReachedByFire());
    }

    public void StopFire()
    {
        shooter.StopFire();
    }

    /// <summary>
    /// A target that goes out of order is dropped, which raises the lost observer if it was held.
    /// </summary>
    protected void OnTargetDeath(ObvoNexGameObject sgo)
    {
        SetTarget(null);
    }

	public virtual void Enable(bool value, bool animated = true)
	{
        // Disabling drops the target and stops fire before the shooter itself is disabled.
        if (!value)
        {
            SetTarget(null);
            StopFire();
		}

		shooter.Enable(value, animated);
	}

	public virtual bool Enabled
	{
		get { return shooter.Enabled; }
	}

    protected void SetState(WeaponState newState)
    {
        WeaponState prevState = state;
        state = newState;

        // Events fire only on a change of state, and every change away from Lock counts as
        // unlocked.
        if (prevState != newState)
        {
            if (newState == WeaponState.Lock)
            {
                targetLockedObserver.RaiseEvent(this);
            }
            else
            {
                targetUnlockedObserver.RaiseEvent(this);
            }
        }
    }

    /// <summary>
    /// The base weapon accepts any object; subclasses narrow this down.
    /// </summary>
    public virtual bool CanTargetAt(ObvoNexGameObject obj)
    {
        return true;
    }

    public int DataIndex { get; set; }

    protected virtual void OnShootVisualsStarted()
    {
        shootVisualsStartedObserver.RaiseEvent(this);
    }

    protected enum WeaponState
    {
        Seek,
        Lock
    }

    /// <summary>
    /// Only the Y and NX axes have rotators; any other axis throws.
    /// </summary>
    public float GetRotation(MathUtils.CartesianAxis axis)
    {
        switch (axis)
        {
            case MathUtils.CartesianAxis.Y:
                return yRotator.CurrentAngle;

            case MathUtils.CartesianAxis.NX:
                return xRotator.CurrentAngle;

            default:
                throw new Exception($"Wrong axis to get rotation around: {axis}");
        }
    }

    public float GetTargetRotation(MathUtils.CartesianAxis axis)
    {
        switch (axis)
        {
            case MathUtils.CartesianAxis.Y:
                return yRotator.TargetAngle;

            case MathUtils.CartesianAxis.NX:
                return xRotator.TargetAngle;

            default:
                throw new Exception($"Wrong axis to get rotation around: {axis}");
        }
    }
}
