/*
 * Level root component that runs the battle session for one scene. On Awake it registers itself as
 * the static instance, moves flagged root objects under itself, initializes BattleControllers from
 * LevelOptions and the level load controller's player descriptions, then raises the loading-done
 * observer. Each frame hook forwards to BattleControllers only while they are initialized and
 * unlocked, so locking them acts as the pause. Destroying the object tears BattleControllers down
 * and clears the instance, and the private helpers issue direct commands such as forcing a win or
 * opening the fog.
 */
using UnityEngine;
using System;

public class GameWorld : BaseScene
{
	/// <summary>
	/// store reference for any object used in the level, just for convenient access in editor
	/// </summary>
	[HideInInspector]
	public GameWorldEditorContainer EditorContainer;
	
	public Texture ShadingTexture;
	public Texture LightmapTexture;
	public Texture IlluminationTexture;
	
	/// <summary>
	/// Recreated by each Init and raised at the end of PrepareLevel, both inside Awake.
	/// </summary>
	Observer loadingDoneObserver;
	public Observer LoadingDoneObserver { get { return loadingDoneObserver; } } 
	
	public Vector2 XWorldMargin;
    public Vector2 ZWorldMargin;
	
	/// <summary>
	/// Paused exactly when BattleControllers are locked; Pause toggles that lock.
	/// </summary>
	public bool IsPaused
	{
		get {return BattleControllers.IsLocked();}
	}
	
	/// <summary>
	/// Singleton slot set by Init and cleared by DeInit; PlaceObject reads it for its default
	/// parent.
	/// </summary>
	static GameWorld _self;
	
	public static GameWorld GetInstance()
	{
		return _self;
	}
	
	/// <summary>
	/// Advanced only in MyFixedUpdate past its guard, so time spent locked or before initialization
	/// is not counted.
	/// </summary>
	float timeSinceLevelStart;
	public float TimeSinceLevelStart
	{
		get {return timeSinceLevelStart;}
	}
	
	/// <summary>
	/// Static, so it keeps the previous level's value until the next Awake recomputes it.
	/// </summary>
	private static bool isFastMode = false;
	public static bool IsFastMode
	{
		get {return isFastMode;} 
	} 
	
	public float minimapRotateAngle;

	void Awake()
	{
		transform.position = Vector3.zero;
		
		// Init must come first: PrepareLevel raises loadingDoneObserver and, through PlaceObject,
		// reads the instance that Init sets.
		Init();
		PrepareLevel();
		
		// Fast mode covers Low effects quality and any level ordered below it, and removes every
		// lightmap from the scene.
		isFastMode = (SingletonMonoBehaviour<Utils.Quality.QualityController>.Instance.GetEffectsQuality() <= Utils.Quality.QualityState.Low);
		
		if(isFastMode)
		{
			LightmapSettings.lightmaps = new LightmapData[0];
		}
	}
	
	public void Init()
	{
		timeSinceLevelStart = 0f;
		loadingDoneObserver = new Observer();
		_self = this;
	}
	
	public void DeInit()
	{
		_self = null;
	}
   
    /// <summary>
    /// Logs each loaded texture with its native id; unnamed ones are skipped, so the printed
    /// indices show gaps where they were.
    /// </summary>
    private void ListLoadedTextures()
	{		
        Texture[] alltextures = Resources.FindObjectsOfTypeAll<Texture>();
        for (int i=0; i<alltextures.Length; i++)
        {
            if (alltextures[i].name == string.Empty)
            {
                continue;
            }
            DebugExtension.Log(i.ToString() + ". " + alltextures[i].name + " (id: " + alltextures[i].GetNativeTextureID() + ")");
        }
	}
	
	/// <summary>
	/// Locking stops all three update hooks and the level timer; passing false unlocks and resumes
	/// them.
	/// </summary>
	public void Pause(bool pauseGame= true)
	{
		if(pauseGame)
			BattleControllers.LockGame();
		else
			BattleControllers.UnlockGame();
	}

	public override void MyLoadScene()
	{
		base.MyLoadScene();

		// Frees assets that are no longer referenced before the debug texture listing, so the list
		// reflects what is still loaded.
		Resources.UnloadUnusedAssets();

		if (ApplicationSettings.DebugMode)
		{
			ListLoadedTextures();
		}
	}
	public override void MyDestroy()
	{
		BattleControllers.DeInit();
		DeInit();
	}
	
	public override void MyFixedUpdate()
	{
		base.MyFixedUpdate();
		// Same guard in all three update hooks: nothing runs before BattleControllers.Init or
		// while the controllers are locked.
		if(!BattleControllers.IsInited() || BattleControllers.IsLocked()) return;
		
		timeSinceLevelStart += Time.fixedDeltaTime;
		BattleControllers.ExternalFixedUpdate();
	}
	
	public override void MyLateUpdate ()
	{
		base.MyLateUpdate();
		if(!BattleControllers.IsInited() || BattleControllers.IsLocked()) return;
		
		BattleControllers.ExternalLateUpdate();
	}
	
	public override void MyUpdate()
	{
		base.MyUpdate();
		if(!BattleControllers.IsInited() || BattleControllers.IsLocked()) return;
		
		BattleControllers.ExternalUpdate();
	}
	
	/// <summary>
	/// Follows parent links up to the root and returns its name; an object with no parent returns
	/// its own name.
	/// </summary>
	string GetTopName(GameObject Target)
	{
        while (Target.transform && Target.transform.parent != null)
		{
			// get to the top of the parent
            Target = Target.transform.parent.gameObject;
        }
		return( Target.name );
	}
	
	void PrepareLevel()
	{
		// Flagged root objects are adopted before the controllers are initialized.
		UpdateSceneHierarchy();

        LevelOptions opt = this.GetComponent<LevelOptions>();
        // Without LevelOptions on this object the exception aborts setup, so the controllers are
        // never initialized and the observer never fires.
        if (opt == null)
        {
            throw new System.NullReferenceException("LevelOptions component not found in scene");
        }

        PlayerDescription[] playerDescription = GlobalControllers.Instance.LevelLoadController.PlayerDescriptions;
        // No player descriptions means local player id 0 and a null description array.
        if (playerDescription == null)
        {
            BattleControllers.Init(opt, 0,null); 
        }
        else
        {
            BattleControllers.Init(opt, GlobalControllers.Instance.LevelLoadController.LocalPlayerId, playerDescription); 
        }

		// Spawn points are cleared only after BattleControllers.Init has received the options.
		opt.ClearSpawnPoints();

        loadingDoneObserver.RaiseEvent();
	}
	
	void UpdateSceneHierarchy()
	{
		// Only root objects are checked, and only those whose ManagedByGameWorld flag is set are
		// moved; their children move with them.
		var tGameObjects = FindObjectsOfType<GameObject>();

		foreach (var obj in tGameObjects)
		{
			if(obj.transform.parent == null)
			{
				var comp = obj.GetComponent<ManagedByGameWorld>();
				if(comp != null && comp.IsManageByGameWorld) 
				{
					PlaceObject(obj);
				}
			}
		}
	}

	/// <summary>
	/// Parents TargetObject under TargetParent, or under the current instance when none is given,
	/// and returns whether a parent transform was available.
	/// </summary>
	public bool PlaceObject(GameObject TargetObject, GameObject TargetParent = null)
    {
        if (TargetParent == null)
        {
            TargetParent = GetInstance().gameObject;
        }
        Transform TTargetObject = TargetObject.transform;
        bool Res = TargetParent.transform != null;
        if (Res)
        {
            TTargetObject.parent = TargetParent.transform;
        }
        return(Res);
    }
	
	void ForceWin()
	{
		BattleControllers.GetGameConditionsController().ForceWin();
	}
	
	void OpenFOW()
	{
		Player player = BattleControllers.GetPlayersController().GetLocalPlayer();
		if(player != null)
		{
			UnityEngine.Color32[] fogcolors = player.GetFogColors();
			
			FogOfWarControler fc = BattleControllers.GetFogOfWarController();
			if(fc != null) fc.OpenFOG(fogcolors);
		}	
	}
	
	public void ForceLose()
	{
		BattleControllers.GetGameConditionsController().ForceLose();
	}
	
	/// <summary>
	/// Using this tricky function you could reduce level time. Well, you know what i mean
	/// </summary>
	public void ReduceLevelTime()
	{
		// Example: a limit of 300 and a counter of 120 set the counter to 180, the difference of
		// the two.
		float timeLimit = BattleControllers.GetGameConditionsController().GetConditionRT<GCTimeLimitLose>("timeLimit");
		float timePassed = BattleControllers.GetGameConditionsController().GetConditionRT<GCTimeLimitLose>("timeCounter");
		BattleControllers.GetGameConditionsController().ModifyConditionRT<GCTimeLimitLose>("timeCounter", timeLimit - timePassed);
	}
	
	void ForceAddEnergy()
	{
		Player player = BattleControllers.GetPlayersController().GetLocalPlayer();
		if(player != null)
		{
			// Adds a fixed 50 through AddMoney; with no local player nothing happens.
			player.AddMoney(50);
		}
	}
	
	void ForcePhase()
	{
		GameCardController gcc = BattleControllers.GetGameCardController();
		if(gcc != null) gcc.ForcePhase();
	}
	
	/// <summary>
	/// Switches the local player's deck mode; SwitchToOneAfterOne below differs only in the mode
	/// passed.
	/// </summary>
	void SwitchToSixafterSix()
	{
		Player player = BattleControllers.GetPlayersController().GetLocalPlayer();
		if(player != null)
		{
			BattleControllers.GetGameCardController().SwitchDeckMode(player, DeckOfCards.DeckMode.SixAfterSix);
		}
	}
	
	void SwitchToOneAfterOne()
	{
		Player player = BattleControllers.GetPlayersController().GetLocalPlayer();
		if(player != null)
		{
			BattleControllers.GetGameCardController().SwitchDeckMode(player, DeckOfCards.DeckMode.OneAfterOne);
		}
	}
}
