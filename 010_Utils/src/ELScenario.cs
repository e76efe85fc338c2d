/*
 * Runs a scripted end-of-battle sequence as a small state machine driven by per-frame MyUpdate
 * calls. Init enters the idle mode, which finds the control point to destroy and stores its
 * position as the camera target. Prepare then locks input, game conditions and AI, disables every
 * unit's weapons and starts the first delay. MyUpdate advances the shared timer and, each time it
 * expires, moves from Prepare to a camera scroll toward the target, then to the destroy animation,
 * then to Finish, which unlocks everything again. The tunable delays and winStatus are written by
 * GetObjectData and read back by the serialization constructor.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Runtime.Serialization;

/// <summary>
/// Scenario with no behaviour of its own: both constructors only defer to the base, and OnGui draws
/// nothing.
/// </summary>
[Serializable]
public class ELTestScenario: ELBaseScenario
{
	public ELTestScenario(SerializationInfo info, StreamingContext context): base(info, context)
	{
	}
	
	public ELTestScenario()
	{
	}
	
	public override void OnGui() 
	{
	}		
}

/// <summary>
/// Init must run before Prepare, because only the idle mode looks up the control point and camera
/// target; without it the scroll heads to the zero vector and no destroy animation plays.
/// </summary>
[Serializable]
public class ELDefaultScenario: ELBaseScenario 
{
	/// <summary>
	/// True makes the idle mode pick the first opposing player's control point, false the local
	/// player's own.
	/// </summary>
	[SerializeField]
	public bool winStatus;
	
	/// <summary>
	/// This and the two delays below are durations handed to SimpleTimer.Prepare for the scroll,
	/// pre-explosion and post-explosion phases; they are serialized, unlike the runtime fields
	/// further down.
	/// </summary>
	[SerializeField]
	private float timeScrollToBase = 1f;
	
	[SerializeField]
	private float delayBeforeExplosion = 0.5f;
	
	[SerializeField]
	private float delayAfterExplosion = 1.0f;

	/// <summary>
	/// Camera scroll endpoints: the target comes from the control point at Init, the start from the
	/// camera focus when scrolling begins.
	/// </summary>
	private Vector3 fromCameraScroll;
	private Vector3 toCameraScroll;
	
	private ControlPointObject controlPoint;
	
	/// <summary>
	/// Runtime state only; neither is serialized, so both constructors create a fresh timer and
	/// mode starts at its default, eldsIdle.
	/// </summary>
	private ELDSMode mode;
	private SimpleTimer timer;
	
	#region Serializable
	
	public ELDefaultScenario(SerializationInfo info, StreamingContext context): base(info, context)
	{
		// Keys here must match those written in GetObjectData; renaming one on either side makes
		// GetValue throw for data saved under the old key.
		timeScrollToBase = (float)info.GetValue("timeScrollToBase", typeof(float));
		winStatus = (bool)info.GetValue("winStatus", typeof(bool));
		delayBeforeExplosion = (float)info.GetValue("delayBeforeExplosion", typeof(float));
		delayAfterExplosion = (float)info.GetValue("delayAfterExplosion", typeof(float));
		timer = new SimpleTimer();	
	}
	
	public ELDefaultScenario()
	{
		timer = new SimpleTimer();
	}
	
	#endregion
	
	/// <summary>
	/// Sets the mode and runs that mode's one-time entry work; MyUpdate calls it when a timer
	/// expires, while Init and Prepare call it directly.
	/// </summary>
	private void SetMode(ELDSMode _mode)
	{				
		mode = _mode;
		
		switch(mode)
		{
		case ELDSMode.eldsIdle:
			// If no control point is found, toCameraScroll keeps its previous value and the
			// explosion phase later shows nothing.
			controlPoint = GetBaseObject(winStatus);
		
			if(controlPoint != null)
			{
				toCameraScroll = controlPoint.GetSimulationPosition();
			}
			
		break;
		case ELDSMode.eldsPrepare:
			// These locks are matched by the UnLock calls in the finish mode; if finish is never
			// reached, input, conditions and AI stay locked.
			BattleControllers.GetInputController().Lock();
			BattleControllers.GetInputController().TryBlocUIInput();
			
			PlayersController playersController = BattleControllers.GetPlayersController();
			
			BattleControllers.GetGameConditionsController().Lock();
			AIManager.Instance.Lock();
			
			if(playersController != null)
			{
				Player player = playersController.GetLocalPlayer(); 
				if(player != null)
				{
					player.ResetSelection();
				}
				
				int totalPlayers = playersController.GetPlayersCount();
				
				for(int i = 0; i < totalPlayers; i++)
				{
					Player plr = playersController.GetPlayerById(i);
					
					if(plr != null)
					{
						// Units are filtered by cast, so map objects that are not a Unit are
						// skipped.
						System.Collections.IEnumerable units = plr.GetUnitsOnMap();
						foreach(ObvoNexGameObject obj in units)
						{
							Unit u = obj as Unit;
							
							if(u != null)
							{
								int totalWeapons = u.GetWeaponControllersCount();
								for(int j = 0; j < totalWeapons; j++)
								{
									WeaponController weapon = u.GetWeaponController(j);
									if(weapon != null)
									{							
										weapon.Enable(false, true);
									}
								}
															
								u.TemporarilyChangeAttribute(AttrType.MaxSpeed, 1000000, -100, string.Empty, ModificatorSpecies.Neutral);
							}
						}
					}
				}
			}
			
			// The timer is reused across phases; each phase entry prepares it again with that
			// phase's duration.
			timer.Prepare(delayBeforeExplosion);
			
		break;
		case ELDSMode.eldsScrollCamera:		
			// The starting point is sampled here so the lerp in MyUpdate runs from wherever the
			// camera is focused at this moment.
			timer.Prepare(timeScrollToBase);
			
			RTSCameraController cameraController = BattleControllers.GetCameraController();
			if(cameraController != null)
			{
				fromCameraScroll = cameraController.GetCameraTerrainFocusPosition();
			}
		break;
		case ELDSMode.aldsExplosion:
		
			timer.Prepare(delayAfterExplosion);
			if(controlPoint != null)
			{
				controlPoint.ShowDestroyAnimation();
			}
			
		break;
		// Releases the locks taken in the prepare mode; IsScenarioEnd reports true from here on.
		case ELDSMode.aldsFinish:
			BattleControllers.GetInputController().UnLock();
			BattleControllers.GetInputController().TryDeblocUIInput();
			BattleControllers.GetGameConditionsController().UnLock();
			AIManager.Instance.UnLock();
		break;
		}
	}
	
	/// <summary>
	/// The timer advances every frame in every mode, but only the prepare, scroll and explosion
	/// modes react, since idle and finish have no case here. The switch is evaluated once per call,
	/// so at most one phase change happens per frame.
	/// </summary>
	public override void MyUpdate(float timePassed)
	{	
		base.MyUpdate(timePassed);
		timer.Update(timePassed);
		
		switch(mode)
		{
		case ELDSMode.eldsPrepare:
		
			if(timer.Check())
			{
				SetMode(ELDSMode.eldsScrollCamera);
			}
		
		break;
		case ELDSMode.eldsScrollCamera:
		
			// Vector3.Lerp clamps the factor to 0..1; for example, from (0,0,0) to (10,0,20) at a
			// factor of 0.5 the camera is moved to (5,0,10).
			Vector3 pos = Vector3.Lerp(fromCameraScroll, toCameraScroll, timer.Normal);
			RTSCameraController cameraController = BattleControllers.GetCameraController();
			if(cameraController != null)
			{
				cameraController.MoveToPointOnTerrain(pos);
			}
			
			if(timer.Check())
			{
				SetMode(ELDSMode.aldsExplosion);
			}
		
		break;
		case ELDSMode.aldsExplosion:
			if(timer.Check())
			{
				SetMode(ELDSMode.aldsFinish);
			}
		
		break;	
		}	
	}
	
	public override void Init()
	{
		base.Init();
		SetMode(ELDSMode.eldsIdle);
	}
	
	public override void Prepare(bool _winStatus)
	{
		base.Prepare(_winStatus);
		SetMode(ELDSMode.eldsPrepare);
	}
	
	public override bool IsScenarioEnd()
	{
		return mode == ELDSMode.aldsFinish;
	}
		
	/// <summary>
	/// Returns false when no game conditions controller exists; otherwise a true externalWinStatus
	/// is checked with CheckForWin, and a false one by testing the inherited gameCondition
	/// directly.
	/// </summary>
	public override bool IsScenarioGranted(bool externalWinStatus)
	{
		bool ret = false;
	
		GameConditionsController controller = BattleControllers.GetGameConditionsController();
		
		if(controller != null)
		{
			if(externalWinStatus)
			{
				if(CheckForWin())
				{
					ret = true;
				}
			}
			else
			{
				if(controller.CheckCondition(gameCondition))
				{
					ret = true;
				}
			}
		}
		
		return ret;	
	}
	
	#region Serializable
	/// <summary>
	/// Writes the four tunables under the keys the serialization constructor reads back.
	/// </summary>
	public override void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		base.GetObjectData(info, context);
		info.AddValue("timeScrollToBase", timeScrollToBase);
		info.AddValue("winStatus", winStatus);
		info.AddValue("delayBeforeExplosion", delayBeforeExplosion);
		info.AddValue("delayAfterExplosion", delayAfterExplosion);
	}
	#endregion
	
	/// <summary>
	/// A win counts when gameCondition holds and its force_win runtime value is exactly 1, or when
	/// gameCondition is the last entry in the controller's history; an empty history falls through
	/// to false. The controller is used without a null check, so callers check it first, as
	/// IsScenarioGranted does.
	/// </summary>
	private bool CheckForWin()
	{
		GameConditionsController controller = BattleControllers.GetGameConditionsController();		
		
		if(controller.CheckCondition(gameCondition))
		{	
			if(controller.GetConditionRT(gameCondition, "force_win") == 1f)
			{
				return true;
			}
		}
				
		System.Collections.Generic.List<string> history = controller.GetHistory();
		if(history.Count > 0)
		{
			if(history[history.Count - 1] == gameCondition)
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Only the first player in the target list is searched, and the first ControlPointObject among
	/// its buildings is returned; an empty list, a missing player or no control point yields null.
	/// For example, with opposing ids [2, 3], only player 2's buildings are examined.
	/// </summary>
	private ControlPointObject GetBaseObject(bool enemy)
	{
		ControlPointObject ret = null;
		
		PlayersController playersController = BattleControllers.GetPlayersController();
		Player localPlayer = playersController.GetLocalPlayer();
		
		System.Collections.Generic.List<int> targetPlayers = null;
		
		if(enemy)
		{
			targetPlayers = playersController.GetOppositePlayers(localPlayer);
		}
		else
		{
			targetPlayers = new System.Collections.Generic.List<int>();
			targetPlayers.Add(localPlayer.GetId());
		}
		
		if(targetPlayers.Count > 0)
		{
		
			Player playerObj = playersController.GetPlayerById(targetPlayers[0]);
			
			if(playerObj != null)
			{
				System.Collections.Generic.List<StaticGameObject> bs	= playerObj.GetBuildingsOnMap();
	
				foreach(StaticGameObject b in bs)
				{
					ret = b as ControlPointObject;
					
					if(ret != null)
					{
						break;
					}
				}
			}
		}
		
		return ret;
	}
	
	private void TryRestoreBase()
	{
	}
	
	/// <summary>
	/// Phases in the order the sequence visits them; only SetMode and MyUpdate move between them.
	/// </summary>
	private enum ELDSMode
	{
		eldsIdle = 0,
		eldsPrepare = 1,
		eldsScrollCamera = 2,
		aldsExplosion = 3,
		aldsFinish = 4,
	}
}
