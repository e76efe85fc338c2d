/*
 * Base MonoBehaviour for battle objects. It holds health, armor and selection state, a stack of
 * movement tasks driven by the current behavior, a weakly held list of aggressors, timed card
 * modifiers, and observers for death, damage, health and behavior changes. Callers run PreInit,
 * then Init (which registers with the fixed-updates provider, builds the task stack and runs
 * CommonInit), and later Deinit to unregister. Damage goes through TakeDamage into the Health
 * setter. Death then proceeds as PrepareToDie entering Dying and FinishDying entering Dead, and
 * the State setter raises the matching observers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// Abstract class from game object which has components for render and motion simulation.
public abstract class ObvoNexGameObject : MonoBehaviour
{
	/// <summary>
	/// Lifecycle order: Idle after CommonInit, Delivery between DoDeliver and Delivered, Active
	/// after Activate, then Dying and Dead through PrepareToDie and FinishDying.
	/// </summary>
	protected enum ObjectState : int
	{
		Idle,
		Delivery,
		Active,
		Dying,
		Dead
	}

	/// <summary>
	/// Set true at the end of Init and cleared by PreInit. While it is false, Init and CommonInit
	/// redo setup (effects, health indicator, default attributes) that later Init calls skip.
	/// </summary>
	protected bool initialized = false;
	protected ActionContainer ExternalActions = null;
	
	public bool Selective = false;
	protected bool isSelected = false;
	
	private bool isVisible = false;
	private bool isDead = false;
	
	protected float health = 0.0f;
	protected float armor = 0.0f;
	protected float viewRange = 0.0f;
	protected float maxHealth = 0.0f;
	protected Attributes.ArmorType armorType = Attributes.ArmorType.None;
	protected int bounty = 0;
	protected int scoresForKill = 0;
	protected float targetPriority = 0f;
	protected AudioEventsController AC;
	[SerializeField]
	protected float selectionRadius;
	public GoComponentsContainer components;

	protected Material myMaterial = null;
	protected Material myAimSelectionMaterial = null;
	protected Material myBaseMaterial = null;
	/// <summary>
	/// A weak reference, so this object does not keep its Player alive. SetOwner must run before
	/// GetOwner, which dereferences it.
	/// </summary>
	private WeakReference ownerRef;
	
	private bool dmgTimerFlag = false;
	private float dmgTimer = 0.0f;
	
	/// <summary>
	/// Id of the card whose hit took health from above zero to exactly zero; CommonInit and
	/// FinishDying clear it.
	/// </summary>
	private string killedCard = null;

	private ObjectState state = ObjectState.Idle;
	protected int id = -1;
	
	/// <summary>
	/// Multiplies every amount passed to TakeDamage, including the negative amounts used for
	/// healing.
	/// </summary>
	public float damageMod = 1f;
	
	/// <summary>
	/// Built in Init; PeekMovementTask and the update methods need Init to have run first.
	/// </summary>
	private AITaskStack movementTasks = null;
	protected UnitBehaviorBase objectBehavior = null;

	public Attributes.BattleLayer battleLayer = Attributes.BattleLayer.Land;
	/// <summary>
	/// Derived from battleLayer on the first CommonInit; the BattleLayerMask setter can overwrite
	/// it.
	/// </summary>
	protected int battleLayerMask = 0;
	
	private readonly Observer<ObvoNexGameObject> deadObserver = new Observer<ObvoNexGameObject>();
	private readonly Observer<ObvoNexGameObject> outOfOrderObserver = new Observer<ObvoNexGameObject>();
	public Observer<ObvoNexGameObject> DeadObserver
	{
		get
		{
			return deadObserver;
		}
	}

	/// Raised when object begin dying but not die yet.
	public Observer<ObvoNexGameObject> OutOfOrderObserver
	{
		get
		{
			return outOfOrderObserver;
		}
	}

	private readonly Observer<ObvoNexGameObject> healthChangedObserver = new Observer<ObvoNexGameObject>();
	public Observer<ObvoNexGameObject> HealthChangedObserver
	{
		get
		{
			return healthChangedObserver;
		}
	}

	protected readonly Observer<ObvoNexGameObject> gotDamageObserver = new Observer<ObvoNexGameObject>();
	public Observer<ObvoNexGameObject> GotDamageObserver
	{
		get
		{
			return gotDamageObserver;
		}
	}
	
	protected readonly Observer<ObvoNexGameObject> behaviorChangedObserver =
		new Observer<ObvoNexGameObject>();

	public Observer<ObvoNexGameObject> BehaviorChangedObserver
	{
		get
		{
			return behaviorChangedObserver;
		}
	}
	
	protected readonly Observer<ObvoNexGameObject, int> targetAcquiredObserver =
		new Observer<ObvoNexGameObject, int>();
	
	public Observer<ObvoNexGameObject, int> TargetAcquiredObserver
	{
		get
		{
			return targetAcquiredObserver;
		}
	}

	protected readonly Observer<ObvoNexGameObject, int> targetLostObserver =
		new Observer<ObvoNexGameObject, int>();
	
	public Observer<ObvoNexGameObject, int> TargetLostObserver
	{
		get
		{
			return targetLostObserver;
		}
	}

	/// <summary>
	/// Holds objects that damaged this one while their first target was this object. Entries can
	/// resolve to null once collected.
	/// </summary>
	private List<WeakReference> aggressors = new List<WeakReference>();
	
	protected static int lastCreatedId = 0;

	protected static void ResetUnitsIdsCounter()
	{
		lastCreatedId = 0;
	}
	
	// Gets the is initialized.
	public bool IsInitialized
	{
		get { return initialized; }
	}

	public float SelectionRadius
	{
		get
		{
			return selectionRadius;
		}
	}

	public string KilledCardID
	{
		get
		{
			return killedCard;
		}
	}

	/// <summary>
	/// Raises OutOfOrder on entering Dying and Dead on entering Dead, but only on an actual change.
	/// It raises them before storing the value, so handlers still read the previous state.
	/// </summary>
	protected ObjectState State
	{
		get
		{
			return state;
		}
		set
		{
			if (value == ObjectState.Dying && state != value)
			{
				outOfOrderObserver.RaiseEvent(this);
			}
			if (value == ObjectState.Dead && state != value)
			{
				deadObserver.RaiseEvent(this);
			}
			state = value;
		}
	}
	
	public HitMarkersManager HitMarkersManager
	{
		get
		{
			return hitMarkersManager;
		}
	}
	
	public bool IncludeInCheckSum { get; protected set; }
	
	public bool IsAffectedByFogOfWar { get; protected set; }



	protected abstract void InitId();

	/// <summary>
	/// Must precede Init. InitId runs first, and then components is created for Init and CommonInit
	/// to use.
	/// </summary>
	public virtual void PreInit()
	{
		initialized = false;
		InitId();
		components = new GoComponentsContainer(gameObject);
	}
	
	public void Init()
	{
		// Statistics are cleared on each Init, so a reused object starts with all fields reading
		// zero.
		statisticsByFields.Clear();

		IncludeInCheckSum = true;
		IsAffectedByFogOfWar = false;

		InitEffects();

		// From here on, the provider can call the Pre/My/PostFixedUpdate methods until Deinit
		// removes this object.
		BattleControllers.GetFixedUpdatesProvider().AddSubscriber(this);

		hitMarkersManager = GetComponentInChildren<HitMarkersManager>();

		// The stack must exist before CommonInit, whose ReplaceObjectBehavior replaces tasks on
		// it. Purge with zero left over then runs on the resulting stack.
		movementTasks = new AITaskStack(this);

		CommonInit();
		PurgeMovementTasks();
		
		//spend only for first instance
		if (!initialized)
		{
			OnUnitHealthIndicator healthIndicator = GetComponentInChildren<OnUnitHealthIndicator>();
			if (healthIndicator != null)
			{
				healthIndicator.InitWithUnit(this);
				components.healthIndicator = healthIndicator;
				components.healthIndicatorTf = components.healthIndicator.transform;
			}
		}

		initialized = true;
		gameObjectParamMod.Init();
	}
	
	public void Deinit()
	{
		BattleControllers.GetFixedUpdatesProvider().RemoveSubscriber(this);
		CommonDeinit();
	}
	
	protected virtual void CommonDeinit()
	{
	}
	
	/// <summary>
	/// Runs only before the first Init and only when a prefab name is set. A Cards child directly
	/// under Root is destroyed and replaced by a fresh instance of the named resource. That
	/// instance's children are indexed by name, so names must be unique because Dictionary.Add
	/// rejects duplicates.
	/// </summary>
	private void InitEffects()
	{
		if (!initialized && objectEffectsPrefabName.internalString != null && objectEffectsPrefabName.internalString.Length > 0)
		{
			GameObject rootGo = GameObjectUtils.FindInChildren(gameObject, "Root");
			GameObject cardsGo = GameObjectUtils.FindInChildren(rootGo, "Cards");
			// Only a Cards object whose parent is Root itself is replaced; one found deeper is
			// kept.
			if (cardsGo != null && cardsGo.transform.parent.gameObject != rootGo)
			{
				cardsGo = null; // found in prefab
			}
			UnityEngine.Object.Destroy(cardsGo); // Destroy object from prefab

			GameObject cardEffectsGo = UnityEngine.Object.Instantiate(Resources.Load(objectEffectsPrefabName.internalString)) as GameObject;
			cardEffectsGo.name = "Cards";
			cardEffectsGo.transform.parent = rootGo.transform;
			cardEffectsGo.transform.localPosition = Vector3.zero;
			cardEffectsGo.SetActive(true);

			// Fills the component entries only once; an existing cardEffects entry is left
			// untouched.
			if (cardEffectsGo != null && components.cardEffects == null)
			{
				components.cardEffects = cardEffectsGo;
				components.cardEffectsTf = cardEffectsGo.transform;
				components.cardEffectObjects = new Dictionary<string, GameObject>();
				for (int i = 0; i < components.cardEffectsTf.childCount; ++i)
				{
					Transform child = components.cardEffectsTf.GetChild(i);
					GameObject childGo = child.gameObject;
					components.cardEffectObjects.Add(childGo.name, childGo);
				}
			}
		}
	}
	
	/// <summary>
	/// Every call sets health to 1, clears the dead flag and killed card, returns to Idle and
	/// installs a passive behavior. Max health, armor, bounty, score, priority, visibility and the
	/// layer mask are defaulted only while IsInitialized is false.
	/// </summary>
	protected virtual void CommonInit()
	{
		health = 1.0f; // only alive objects should appear at the battle field
		if (!IsInitialized)
		{
			maxHealth = 1.0f;
			battleLayerMask = Attributes.GetMaskByBattleLayer(battleLayer);
			
			isVisible = true;
			isSelected = false;
			armor = 0.0f;
			armorType = Attributes.ArmorType.None;
			bounty = 0;
			scoresForKill = 0;
			targetPriority = 0f;
		}
		
		AC = GetComponent<AudioEventsController>();

		killedCard = null;

		// Old model remains
		if (components == null && !initialized)
		{
			components = new GoComponentsContainer(gameObject);
		}
		isDead = false;
		// Assigns the field rather than State, so resetting a dead object raises no death
		// observers.
		state = ObjectState.Idle;
		
		ReplaceObjectBehavior<UnitBehaviorPassive>();
	}
	
	//! Use for custom initialization .
	private void Start()
	{
		BattleControllers.GetSimpleGameObjectRegistry()
			.RegisterComponent(this, gameObject); // Register unit in unit storage
		MyStart();
	}
	
	//! Use for custom initialization .
	public virtual void MyStart()
	{
	}
	
	private void Update()
	{
		// Frames are ignored until the battle controllers are inited and unlocked.
		if (!BattleControllers.IsInited() || BattleControllers.IsLocked()) return;
		MyUpdate();
	}
	
	public virtual void MyUpdate()
	{
		// Only the task on top of the stack is updated each frame.
		AITaskBase task = PeekMovementTask();
		if (task != null)
		{
			task.Update();
		}

		// The visible bar accumulates time and hides after HealthDisplayTimeout seconds unless
		// permanentHealth is set. ShowHealthIndicator(true) and OnChangeHealth restart the count.
		if (IsHealthIndicatorVisible())
		{
			healthBarDisplayTime += Time.deltaTime;
			if (!MutableApplicationSettings.Instance.permanentHealth && healthBarDisplayTime > ApplicationSettings.HealthDisplayTimeout)
			{
				ShowHealthIndicator(false);
			}
		}
	}

	public virtual void PreFixedUpdate()
	{
	}
	
	//! Updated from fixed update.
	public virtual void MyFixedUpdate()
	{
		if (!BattleControllers.IsInited() || BattleControllers.IsLocked()) return;
		// Dead or inactive objects skip their movement task and attribute updates.
		if (! IsAlive() || !gameObject.activeSelf)
		{
			return;
		}
		
		// We may end up with empty list if battle isn't started yet, but frame is updated from outside
		AITaskBase task = PeekMovementTask();
		if (task != null)
		{
			task.FixedUpdate();
		}
		
		// Timed modifiers advance by the fixed step, so their durations follow physics time.
		UpdateAttributes(Time.fixedDeltaTime);
	}

	public virtual void PostFixedUpdate()
	{
	}
	
	//! Called when object become active.
	protected virtual void OnEnable()
	{
		EnableEssentialAnimations(true);
	}
	
	//! Called when object become inactive.
	protected virtual void OnDisable()
	{
		EnableEssentialAnimations(false);
	}

	public virtual void SelectUnit(bool selected, Player initiator = null, bool force_select = false)
	{
	}
	
	public virtual void DoSelectUnit(bool selected)
	{
		isSelected = selected;
	}

	//! Gets the is go selected
	public bool IsGOSelected()
	{
		return isSelected;
	}

	public virtual void SetVisible(bool visible)
	{
		isVisible = visible;
	}

	public virtual bool IsVisible()
	{
		return isVisible;
	}

	//! Gets the game object
	public GameObject GetGameObject()
	{
		return components.own;
	}

	//! Gets the owner
	public Player GetOwner()
	{
		return ownerRef.Target as Player;
	}

	//! Sets the new owner.
	public void SetOwner(Player owner)
	{
		ownerRef = new WeakReference(owner);
	}

	public int GetId()
	{
		return id;
	}
	
	public Vector3 GetObjectPosition()
	{
		return components.ownTf.position;
	}

	//! Sets the position of this Entity in area.
	public void SetObjectPosition(Vector3 pos)
	{
		components.ownTf.position = pos;
	}

	public Quaternion GetObjectRotation()
	{
		return components.ownTf.rotation;
	}

	public void SetObjectRotation(Quaternion _rot)
	{
		components.ownTf.rotation = _rot;
	}

	public virtual Vector3 GetSimulationPosition()
	{
		return GetObjectPosition();
	}

	public virtual Quaternion GetSimulationRotation()
	{
		return GetObjectRotation();
	}

	public float GetViewRange()
	{
		return viewRange;
	}

	//! Gets the armor.
	public float Armor
	{
		get { return armor; }
	}

	public Attributes.ArmorType GetArmorType()
	{
		return armorType;
	}
	
	public int Bounty
	{
		get
		{
			return bounty;
		}
	}
	
	public int ScoresForKill
	{
		get { return scoresForKill; }
	}
	
	public float TargetPriority 
	{
		get { return targetPriority; }
	}

    //! Get/Set for current health.
    public float Health
    {
		get { return health; }
		set
		{
			health = value;
			healthChangedObserver.RaiseEvent(this);

			OnChangeHealth();
		}
    }
    
	//! Get/Set for max health.
	public float MaxHealth
	{
		get { return maxHealth; }
		set { maxHealth = value; }
	}

	//! Gets the relative health.
	public float RelativeHealth
	{
		// Clamped at zero from below only. Example: health 30 and MaxHealth 120 give 0.25.
		// MaxHealth must be nonzero for a finite result.
		get 
		{
			float result = Health / MaxHealth;
			if (result < 0.0f)
			{
				result = 0.0f;
			}
			return result;
		}
	}

	public bool IsTotallyHealthy()
	{
		// True once health is within float.Epsilon of maxHealth or above it.
		return maxHealth - health < float.Epsilon;
	}

	public virtual void ProcessCapture(ShooterController shooterController)
	{
	}

	//! Apply damage to this object.
	public virtual void TakeDamage(float damage, ObvoNexGameObject source = null, string cardId = null)
	{
		float oldHealth = health;
		damage *= damageMod;
		float newHealth = health;

		if (IsDamageGranted())
		{
			newHealth = health - damage;
		}
		else
		{
			damage = gameObjectParamMod.ChangeModificatorValue(AttrType.BlockDamage, damage);
			newHealth = health - damage;
		}

		if (newHealth < 0.0f)
		{
			this.Health = 0.0f;
		}
		else if (newHealth > maxHealth)
		{
			this.Health = maxHealth;
		}
		else
		{
			this.Health = newHealth;
		}

		// Records the card only on the hit that moves health from positive to zero.
		if (cardId != null && oldHealth > 0.0f && this.Health == 0.0f)
		{
			killedCard = cardId;
		}
		
		// Negative (healing) amounts and anonymous damage never add an aggressor.
		if(damage > 0.0f && source != null)
		{
			AddAggressor(source);
		}
		
		// IsAlive reads isDead, which this method does not set; the first zero-health transition
		// comes from CheckDeath.
		if (!IsAlive())
		{
			PrepareToDie();
		}

		// HealthChanged fires a second time here after the Health setter. GotDamage is raised with
		// the source as its argument, not this object.
		healthChangedObserver.RaiseEvent(this);
		if (source != null)
		{
			gotDamageObserver.RaiseEvent(source);
		}
	}
	
	/// <summary>
	/// The isDead flag makes this run PrepareToDie at most once per life.
	/// </summary>
	public void CheckDeath()
	{
		if (!isDead && health <= 0.0f)
		{
			isDead = true;
			PrepareToDie();
		}
	}
	
	//! Prepare this object to it's death.
	protected virtual void PrepareToDie()
	{
		if (State == ObjectState.Dying || State == ObjectState.Dead)
		{
			return;
		}

		Player myPlayer = GetOwner();
		var players = BattleControllers.GetPlayersController().GetPlayers();
		foreach (Player pl in players)
		{
			if (pl != myPlayer && !BattleControllers.GetPlayersController().AreAllies(pl.GetId(), myPlayer.GetId()))
			{
				pl.EnemyObjectDestroy(this);
			}
		}
		
		State = ObjectState.Dying;
		
		movementTasks.Clear();

		ShowHealthIndicator(false);
		
		if (AC != null)
		{
			AC.TriggerEvent(AudioEvent.EventDeath);
		}
	}

	//! Do last processing, before become dead.
	protected virtual void FinishDying()
	{
		for (int i = 0; i < GetAggressorsCount(); ++i)
		{
			Unit unit = GetAggressorAt(i) as Unit;
			if(unit != null)
			{
				unit.TargetLostObserver.UnSubscribe(OnAggressorTargetLost);
			}
		}
		aggressors.Clear();

		State = ObjectState.Dead;
		
		killedCard = null;	
	}
	
	//! Gets the is alive
	public bool IsAlive()
	{
		return !isDead;
	}

	public virtual bool IsFitting()
	{
		return false;
	}
	
	public void Activate()
	{
		State = ObjectState.Active;
	}
	
	public void ResetDeadStatus()
	{
		isDead = false;
	}

	/// <summary>
	/// The task stack gives the top task control of movement; pushing a task suspends the one below
	/// until it is popped.
	/// </summary>
	public void PushMovementTask(AITaskBase task)
	{
		movementTasks.Push(task);
	}
	
	public void PopMovementTask()
	{
		movementTasks.Pop();
	}
	
	public AITaskBase PeekMovementTask()
	{
		if(movementTasks == null)
			DebugExtension.Log("FUCK!!!");
		return movementTasks.Peek();
	}

	protected void PurgeMovementTasks(int tasksLeftOver = 0)
	{
		movementTasks.Purge(tasksLeftOver);
	}

	public virtual AITaskBase GetDefaultMovementTask()
	{
		return objectBehavior.GetIdleTask();
	}
	
	public virtual int BattleLayerMask
	{
		get
		{
			return battleLayerMask;
		}
		set
		{
			battleLayerMask = value;
		}
	}

	public virtual void DoStartFire(WeaponController _wc)
	{
		// implemented in child
	}

	public virtual void DoStopFire(WeaponController _wc)
	{
		// implemented in child
	}

	public System.Collections.Generic.HashSet<string> GetActionsIDs()
	{
		System.Collections.Generic.HashSet<string> res = null;
		if (ExternalActions != null)
		{
			res = ExternalActions.GetActionsIDs();
		}

		return res;
	}

	/// <summary>
	/// Gets Action by ID
	/// </summary>
	/// <param name="_ID">ID</param>
	/// <returns>Action or null;</returns>
	public Action GetActionByID(string _ID)
	{
		Action res = null;
		if (ExternalActions != null)
		{
			res = ExternalActions.GetActionByID(_ID);
		}

		return res;
	}

	/// <summary>
	/// Intersect action IDs set with only available actions IDs.
	/// </summary>
	/// <param name="_actions_ids">Masked IDs set</param>
	/// <returns>Intersected ids set</returns>
	/// <remarks>
	/// Modifies _actions_ids set. DO NOT REUSE old data
	/// </remarks>
	public System.Collections.Generic.HashSet<string> IntersectActionsSet(System.Collections.Generic.HashSet<string> _actions_ids)
	{
		if(ExternalActions != null)
		{
			_actions_ids = ExternalActions.Intersect(_actions_ids);
		}

		return _actions_ids;
	}

	
    /// <summary>
    /// Empty hook meant for subclasses.
    /// </summary>
    public virtual void PrepareToDelive()
	{
	}

	/// <summary>
	/// Delivery transitions assign the field directly, so no observers fire. They apply only from
	/// Idle and from Delivery respectively.
	/// </summary>
	public virtual void DoDeliver()
	{
		if (state == ObjectState.Idle)
		{
			state = ObjectState.Delivery;
		}
	}

	public virtual void Delivered()
	{
		if (state == ObjectState.Delivery)
		{
			state = ObjectState.Idle;
		}
	}
	
	/// <summary>
	/// Requires ExternalActions to be non-null.
	/// </summary>
	public Observer<Action> NestedActionsModifiedObserver
	{
		get
		{
			return ExternalActions.NestedActionModifiedObserver;
		}
	}

	/// <summary>
	/// Create indicator of health change level
	/// </summary>
	protected void CreateHealthIndicator()
	{
		UnityEngine.Object templateHealthIndicator = Resources.Load("in_game_hp");
		GameObject healthIndicatorInstance = Instantiate(templateHealthIndicator, GetObjectPosition(),
		                                                 GetObjectRotation()) as GameObject;
		healthIndicatorInstance.transform.parent = components.ownTf;

		// move health indicator above model.
		Bounds bounds = BoundsCalculator.GetBounds(components.own);
		healthIndicatorInstance.transform.Translate(0.0f, bounds.size.y + 1.5f, 0.0f, Space.World);
		
		ShowHealthIndicator(false);
	}

	protected void ShowHealthIndicator(bool show)
	{
		if (components.healthIndicator != null)
		{
			var healthIndicator = components.healthIndicator;
			healthIndicator.Visible = show;
			if (show)
			{
				healthBarDisplayTime = 0.0f;
			}
		}
	}

	protected bool IsHealthIndicatorVisible()
	{
		bool result = false;
		if (components.healthIndicator != null)
		{
			var healthIndicator = components.healthIndicator;
			result = healthIndicator.Visible;
		}
		return result;
	}
	
	/// <summary>
	/// Unless permanentHealth is set, the bar is wanted only while health is strictly between 0 and
	/// MaxHealth. Example with MaxHealth 100: health 100 hides it and 40 shows it.
	/// </summary>
	protected virtual bool IsHealthIndicatorNeeded()
	{
		bool result = components.healthIndicator != null && IsVisible() && IsAlive();
		if (!MutableApplicationSettings.Instance.permanentHealth)
		{
			result = result && health > 0.0f && health < MaxHealth;
		}
		return result;
	}

	//! Creates the target indicator.
	protected void CreateTargetIndicator()
	{
		UnityEngine.Object obj = Resources.Load("target_indicator");
		GameObject go = Instantiate(obj, GetObjectPosition(), GetObjectRotation()) as GameObject;
		go.transform.parent = components.ownTf;
		go.name = "target_indicator";

		//move target indicator over model by Y
		Bounds bounds = BoundsCalculator.GetBounds(components.own);
		// Lifts the indicator by the model height plus 2 units along world Y.
		go.transform.Translate(0.0f, bounds.size.y + 2.0f, 0.0f, Space.World);

		//generte component structure
		components.targetIndicator = go;
		components.targetIndicatorTf = go.transform;
		
		targetIndicator = components.targetIndicator.GetComponentInChildren<OnUnitTargetIndicator>();
		targetIndicator.Init(false, 255, 0, 0);
		
		GameObjectUtils.SetVisibleRecursively(components.targetIndicator, false);
	}
	
	// Needs for intercepting of the enemies movements. Deprecated?
	// Must be reset each attack time
	protected void AddAggressor(ObvoNexGameObject obj)
	{
		if(obj == null || !obj.IsAlive())
			return;
		bool add = true;
		if(IsAlive())
		{
			for(int i = 0; i < GetAggressorsCount(); ++i)
			{
				if(GetAggressorAt(i) == obj)
				{
					add = false;
					break;
				}
			}
			if(add && obj.GetTarget(0) == this)
			{
				aggressors.Add(new WeakReference(obj));
				obj.TargetLostObserver.Subscribe(OnAggressorTargetLost);
				obj.OutOfOrderObserver.Subscribe(OnAgressorDeath);					
			}
		}
	}
	
	private void OnAgressorDeath(ObvoNexGameObject sgo)
	{
		// A dying aggressor is handled as a target loss on weapon 0.
		OnAggressorTargetLost(sgo, 0); // Needs to be optimized for target lost only (no longer a target yet to die)
	}
	
	public int GetAggressorsCount()
	{
		return aggressors.Count;
	}
	
	public ObvoNexGameObject GetAggressorAt(int index )
	{
		// Returns null when the referenced object has been collected.
		return aggressors[index].Target as ObvoNexGameObject;
	}
	
	/// <summary>
	/// Walks backwards so RemoveAt keeps the remaining indices valid. Unit aggressors whose
	/// GetTarget(-1) is no longer this object are dropped; null or non-Unit entries stay.
	/// </summary>
	protected void InfiltrateAggressors()
	{
		for(int i = GetAggressorsCount() - 1; i >= 0; --i)
		{
			var unit = GetAggressorAt(i) as Unit;
			if (unit == null)
			{
				continue;
			}
			if(unit.GetTarget(-1) != this) // Fire the ones that aim on other targets
			{
				RemoveAggressor(unit);
			}
		}
	} 
	
	/// <summary>
	/// Removes only the first match found from the end and unsubscribes its target-lost handler if
	/// it is a Unit.
	/// </summary>
	protected void RemoveAggressor(ObvoNexGameObject obj)
	{
		for(int i = GetAggressorsCount() - 1; i >= 0; --i)
		{
			ObvoNexGameObject item = GetAggressorAt(i);
			if(item == obj)
			{
				aggressors.RemoveAt(i);
				Unit unit = obj as Unit;
				if (unit != null )
				{
					unit.TargetLostObserver.UnSubscribe(OnAggressorTargetLost);
				}
				break;
			}
		}
	}
	
	protected virtual void OnAggressorTargetLost(ObvoNexGameObject sgo, int weaponIndex)
	{
		RemoveAggressor(sgo);
	}

	/// <summary>
	/// The new behavior can request its own successor through ChangeUnitBehaviorObserver, which
	/// installs it by this same path.
	/// </summary>
	protected void ReplaceObjectBehavior<TUnitBehavior>() where TUnitBehavior : UnitBehaviorBase, new()
	{
		TUnitBehavior newObjectBehavior = new TUnitBehavior();
		newObjectBehavior.Owner = this;
		OnChangeBehaviorObserver(newObjectBehavior);
	}

	private void OnChangeBehaviorObserver(UnitBehaviorBase newBehavior)
	{
		if (objectBehavior != null)
		{
			// Detaches from the previous behavior so it can no longer trigger a swap.
			objectBehavior.ChangeUnitBehaviorObserver.UnSubscribe(OnChangeBehaviorObserver);
		}

		objectBehavior = newBehavior;
		objectBehavior.ChangeUnitBehaviorObserver.Subscribe(OnChangeBehaviorObserver);
		
		// Needs movementTasks, so behaviors can only change after Init has built the stack.
		movementTasks.ReplaceTasksWithBehavior(objectBehavior);

		behaviorChangedObserver.RaiseEvent(this);
	}
	
	/// <summary>
	/// Returns official type string for current behavior
	/// </summary>
	public string GetBehaviorType()
	{
		return objectBehavior.BehaviorType;
	}

	//! Sets the behavior type.
	public virtual void SetBehaviorType(string value)
	{
		if (value.Equals(UnitBehaviorAttack.TypeString))
		{
			ReplaceObjectBehavior<UnitBehaviorAttack>();
		}
		else if (value.Equals(UnitBehaviorHold.TypeString))
		{
			ReplaceObjectBehavior<UnitBehaviorHold>();
		}
		else if(value.Equals(UnitBehaviorDefend.TypeString))
		{
			ReplaceObjectBehavior<UnitBehaviorDefend>();
		}
		behaviorChangedObserver.RaiseEvent(this);
	}
	
	public virtual void SetModelMaterial(Material material)
	{
		myMaterial = material;
	}
	
	public virtual void SetAimSelectionMaterial(Material base_material, Material aim_material)
	{
		myAimSelectionMaterial = aim_material;
		myBaseMaterial = base_material;
	}
	
	public Material GetBaseMaterial()
	{
		return myBaseMaterial;
	}
	
	public Material GetAimSelectionMaterial()
	{
		return myAimSelectionMaterial;
	}
	
	public virtual bool IsDecoration()
	{
		return false;
	}

	/// <summary>
	/// Toggles the bar only when the wanted visibility differs from the current one, and restarts
	/// its timeout while it stays shown.
	/// </summary>
	protected virtual void OnChangeHealth()
	{
		if (IsVisible())
		{
			bool isShow = IsHealthIndicatorNeeded();
			if (isShow != IsHealthIndicatorVisible())
			{
				ShowHealthIndicator(isShow);
			}
			
			if (isShow)
			{
				healthBarDisplayTime = 0.0f;
			}
		}
	}

	public virtual float GetCaptureDistance()
	{
		return 0.0f;
	}
	
	public virtual void ActivateTargetMarker()
	{
		if (components.targetIndicator != null)
		{
			targetIndicator.ActivateIndicator();
		}
	}
	
	public virtual bool IsCanCapture()
	{
		return false;
	}
	
	public virtual ObvoNexGameObject GetTarget(int controllerIndex)
	{
		return null;
	}

	//CAST/ABILITIES/MAGIC
	/// Modificators from other spells like slow down or poisoning
	protected ParamModificator gameObjectParamMod = new ParamModificator();

	public ObjectEffectsParentObject GetObjectEffects()
	{
		return components.own.GetComponentInChildren<ObjectEffectsParentObject>();
		
	} 
	/// <summary>
	/// Update attributes of the game object
	/// </summary>
	protected virtual void UpdateAttributes(float deltaTime)
	{
		gameObjectParamMod.FixedUpdate(deltaTime);

		if (gameObjectParamMod.IsModificatorExist(AttrType.AddHealth))
		{
			if (!isDead && health != 0)
			{
				float loizeo = gameObjectParamMod.GetAbsolute(AttrType.AddHealth) * 100f;
				float dHP = loizeo * deltaTime;
				TakeDamage(-dHP, null, gameObjectParamMod.GetAppliedCardID(AttrType.AddHealth));
			}
		}
	}

	//to board the duel of the statistic for victory with its parameters
	private Dictionary<ObjectStatistics.Field, float> statisticsByFields = new Dictionary<ObjectStatistics.Field, float>();
	public float GetStatisticsByField(ObjectStatistics.Field field)
	{
		float value = 0.0f;
		if (statisticsByFields.ContainsKey(field))
			value = statisticsByFields[field];
		return value;
	}

	public void SetStatisticsByField(ObjectStatistics.Field field, float value)
	{
		if (statisticsByFields.ContainsKey(field))
			statisticsByFields[field] = value;
		else
			statisticsByFields.Add(field, value);
	}

	/// <summary>
	/// Reads State, unlike IsAlive, which reads isDead; the two differ during Dying.
	/// </summary>
	public bool IsStatusIsDead()
	{
		return (state == ObjectState.Dead);
	}

	/// <summary>
	/// Try to resurect unit
	/// </summary>
	public virtual bool TryResurect()
	{
		return false;
	}

	/// <summary>
	/// Assigns the field directly, so no observers fire on revival.
	/// </summary>
	protected virtual void Resurect()
	{
		state = ObjectState.Idle;
		isDead = false;
	}
	
	protected virtual void EnableEssentialAnimations(bool enable)
	{
	}

	//CAST/ABILITIES/MAGIC
	public void TemporarilyChangeAttribute(AttrType attribute, float time, float value, string card_id, ModificatorSpecies spec)
    {
        gameObjectParamMod.AddMod(attribute, time, value, card_id, spec);
    }

	public float GetDamageModificator()
	{
		return gameObjectParamMod.GetModificator(AttrType.Damage);	
	} 
	
	public float GetArmorModifier()
	{
		return gameObjectParamMod.GetModificator(AttrType.Armor);	
	} 

	/// <summary>
	/// When this is false, TakeDamage routes the amount through the BlockDamage modifier.
	/// </summary>
	public bool IsDamageGranted()
	{
		return !gameObjectParamMod.IsModificatorExist(AttrType.BlockDamage);
	}

	
	public bool IsFireGranted()
	{
		return !gameObjectParamMod.IsModificatorExist(AttrType.DisableFire);
	}


	public System.Collections.Generic.List<ParamModificator.HCModDesc> GetAppliedCards()
	{
		return gameObjectParamMod.GetAppliedCard();
	}

	public void ResetAllTemporarilyAttributes()
	{
		gameObjectParamMod.Reset();
	}

	public Observer<bool, ParamModificator.HCModDesc> ChangeModificatorObserver
	{
		get
		{
			return gameObjectParamMod.ChangeModificatorObserver;
		}
	}

	public virtual void EndSceneSignal() {}
	
	public virtual float CurrentDps
	{
		get { return 0.0f; }
	}
	
	public virtual float MaxDps
	{
		get { return 0.0f; }
	}

	//! Object effect
	[SerializeField]
	private HCString objectEffectsPrefabName;
	
	[SerializeField]
	private Sprite hudPreviewSprite;
	
	public Sprite PreviewSprite
	{
		get
		{
			return hudPreviewSprite;
		}
	}

	private HitMarkersManager hitMarkersManager = null;

	private OnUnitTargetIndicator targetIndicator;
	/// <summary>
	/// Seconds the health bar has been visible; compared against HealthDisplayTimeout in MyUpdate.
	/// </summary>
	private float healthBarDisplayTime = 0f;
}
