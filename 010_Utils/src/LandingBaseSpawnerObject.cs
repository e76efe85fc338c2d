/*
 * Spawns wave units for its owner by ordering them from a linked DeliveryBaseObject, using this
 * object's children, in order, as gathering points. TryOrder fills a wave queue while Idle. Fixed
 * steps then order one unit each time the delivery base is ready. Delivered sends each arriving
 * unit to the next gathering point, and for the last one it waits the estimated travel time before
 * reporting Ready. LetsAtack then sends the gathered units against an enemy control point and
 * returns to Idle. Single extra units from RequestOutsideOrder are ordered only when they fit
 * before the next wave, and they attack at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class LandingBaseSpawnerObject : BuildingObject 
{
    #region public variables
    #endregion public variables
    #region internal variables
    #endregion internal variables
    #region cached variables
    #endregion cached variables
    #region public properties
    public string waveId;
    private FixedDelayProcessor nextWaveTimer;
    /// <summary>
    /// Child game objects of this object, collected in CommonInit; currentPoint and BornUnit index
    /// into them.
    /// </summary>
    private List<GameObject> spawners;
    #endregion public properties
    #region internal properties
    public DeliveryBaseObject DeliveryBase;
    int currentPoint;
    /// <summary>
    /// Units gathered for the current wave, released by LetsAtack.
    /// </summary>
    private List<Unit> myUnits;
    #endregion internal properties
    #region finite-state automation
    enum HESpawnerState
    {
        Idle, BornProcess, AdditionalBornProcess, WaitLastUnit, WaitLastRoad, WaitCustomUnit, Ready
    }
    int currentStep;
    private bool customDelive;
    /// <summary>
    /// deliveOrder holds wave units, one entry per unit; customDeliveOrder holds single extra units
    /// from RequestOutsideOrder.
    /// </summary>
    private List<UnitType> deliveOrder;
    private List<UnitType> customDeliveOrder;
    /// <summary>
    /// Seconds left until the last wave unit is expected at its gathering point.
    /// </summary>
    private float endDeliveTimer;

    HESpawnerState myState = HESpawnerState.Idle;
    #endregion finite-state automation
    #region events handlers
    protected override void CommonInit()
    {
        supressHealthIndicator = true;
        base.CommonInit();
        IsAffectedByFogOfWar = false;
        myState = HESpawnerState.Idle;
        deliveOrder = new List<UnitType>();
        customDeliveOrder = new List<UnitType>();
        customDelive = false;
        spawners = new List<GameObject>();
        myUnits = new List<Unit>();
        Transform tfm = GetComponent<Transform>();
        if (tfm != null)
        {
            for (int i = 0; i < tfm.childCount; i++)
            {
                Transform child = tfm.GetChild(i);
                if (child != null)
                {
                    GameObject iternalObj = child.gameObject;
                    spawners.Add(iternalObj);
                }
            }
        }
        currentStep = 0;
        currentPoint = 0;
        // Registers this spawner with the delivery base when one is set.
        if (DeliveryBase != null)
        {
            DeliveryBase.Assign(this);
        }
    }

    private void PrepareWave()
    {
        
    }
    #endregion events handlers
    #region commands constructors
    /// <summary>
    /// Sends every living unit still owned by this spawner's owner to attack, then clears the wave
    /// and restarts gathering from the first point.
    /// </summary>
    public void LetsAtack()
    {
        foreach (Unit unit in myUnits)
        {
            if (!unit.IsAlive())
            {
                continue;
            }
            if (unit.GetOwner() == GetOwner())
            {
                ConfigureUnit(unit);
            }
        }
        myUnits.Clear();
        myState = HESpawnerState.Idle;
        currentPoint = 0;
    }
    #endregion commands constructors

    /// <summary>
    /// Returns the delivery base's full process time, or 0 without one; the type and count do not
    /// change it.
    /// </summary>
    private float CalculateDeliveTime(UnitType unitType, int count)
    {
        float result = 0;
        if (DeliveryBase!=null)
        {
            result = DeliveryBase.GetFullProcessTime();
        }
        return result;
    }

    /// <summary>
    /// Called for each delivered unit, which heads for the current gathering point. For the last
    /// wave unit, the wait is distance over speed; for example, 30 units at speed 5 gives 6
    /// seconds. A custom unit attacks at once and frees the spawner, while wave units, the last
    /// included, are kept and advance currentPoint.
    /// </summary>
    public void Delivered(Unit unit)
    {
        unit.MoveUnit(spawners[currentPoint].transform.position);
        if (myState == HESpawnerState.WaitLastUnit)
        {
            float unitSpeed = GetOwner().GetUnitSpeedByType(unit.UnitType);
            float distance = Vector3.Distance(unit.GetObjectPosition(),spawners[currentPoint].transform.position);
            float deliveTime = distance/unitSpeed;
            myState = HESpawnerState.WaitLastRoad;
            endDeliveTimer = deliveTime;
        }
        if (myState == HESpawnerState.WaitCustomUnit)
        {
            ConfigureUnit(unit);
            myState = HESpawnerState.Idle;
        }
        else
        {
            currentPoint++;
            myUnits.Add(unit);
        }
    }

    private void InternalUpdate(float deltaTime)
    {
        // Idle prefers the wave queue; a custom unit starts only if one delivery cycle fits into
        // the time before the next wave.
        if (myState == HESpawnerState.Idle)
        {
            if (deliveOrder.Count > 0)
            {
                myState = HESpawnerState.BornProcess;
        }
            else if (customDeliveOrder.Count > 0)
            {
                float timeToNextWave = BattleControllers.GetGameWaveController().GetTimeToNextWave(DeliveryBase);
                if (CalculateDeliveTime(customDeliveOrder[0], 1) <= timeToNextWave)
                {
                    myState = HESpawnerState.AdditionalBornProcess;
                }
            }
        }
        if (myState == HESpawnerState.AdditionalBornProcess)
        {
            // One custom unit is ordered when the delivery base is alive and ready, and the state
            // then waits for it in Delivered.
            if (customDeliveOrder.Count > 0)
            {
                if (DeliveryBase.IsAlive())
                {
                    if (DeliveryBase.IsReadySpawn())
                    {
                        UnitType nextOrder = customDeliveOrder[0];
                        customDeliveOrder.RemoveAt(0);
                        myState = HESpawnerState.WaitCustomUnit;
                        DeliveryBase.OrderUnit(nextOrder);
                    }
                }
            }
        }
        if (myState == HESpawnerState.BornProcess)
        {
            if (deliveOrder.Count > 0)
            {
                if (DeliveryBase.IsAlive())
                {
                    if (DeliveryBase.IsReadySpawn())
                    {
                        UnitType nextOrder = deliveOrder[0];
                        deliveOrder.RemoveAt(0);
                        // Ordering the last wave unit switches to waiting for its delivery.
                        if (deliveOrder.Count == 0)
                        {
                            myState = HESpawnerState.WaitLastUnit;
                        }
                        DeliveryBase.OrderUnit(nextOrder);
                    }
                }
                else
                {
                    // With the delivery base dead, the wave is reported as ready with whatever has
                    // arrived.
                    myState = HESpawnerState.Ready;
                }
            }
        }
        if (myState == HESpawnerState.WaitLastRoad)
        {
            endDeliveTimer -= deltaTime;
            if (endDeliveTimer<=0)
            {
                myState = HESpawnerState.Ready;
            }
        }
    }

    /// <summary>
    /// Places unit i at child i's position and rotation, marks it delivered and sends it to attack
    /// immediately.
    /// </summary>
    public override void BornUnit(List<Unit> units)
    {
        DebugExtension.LogError("!");
        base.BornUnit(units);
        for (int i = 0; i < units.Count; i++)
        {
            GameObject iternalObj = spawners[i];
            Transform internalTfm = iternalObj.GetComponent<Transform>();
            if (internalTfm != null)
            {
                Unit unit = units[i];
                unit.transform.eulerAngles = internalTfm.eulerAngles;
                unit.transform.position = internalTfm.position;
                unit.Delivered();
                ConfigureUnit(unit);
            }
        }
    }

    /// <summary>
    /// Finds the first player who is neither the owner nor an ally and has a ControlPointObject
    /// among its buildings, then moves the unit to that building with attack behaviour; otherwise
    /// the unit is left as it is.
    /// </summary>
    private void ConfigureUnit(Unit unit)
    {
        Player myPlayer = GetOwner();
        if (myPlayer != null)
        {
            PlayersController pController = BattleControllers.GetPlayersController();
            foreach (Player player in pController.GetPlayers())
            {
                if (player==myPlayer)
                {
                    continue;
                }
                if (pController.AreAllies(player.GetId(),myPlayer.GetId()))
                {
                    continue;
                }
                List<StaticGameObject> list = player.GetBuildingsOnMap();
                ControlPointObject target = null;
                foreach (BuildingObject building in list)
                {
                    if (building != null && target == null)
                    {
                        target = building as ControlPointObject;
                    }
                }
                if (target != null)
                {
                    Vector3 movePosition = target.GetObjectPosition();
                    unit.MoveUnit(movePosition);
                    unit.SetBehaviorType(UnitBehaviorAttack.TypeString);
                    break;
                }
            }
        }
    }

    public override void MyFixedUpdate()
    {
        base.MyFixedUpdate();
        InternalUpdate(Time.fixedDeltaTime);
        // endDeliveTimer is reduced here on every fixed step in every state, on top of the
        // reduction InternalUpdate makes while in WaitLastRoad.
        endDeliveTimer -= Time.fixedDeltaTime;
    }

    public override bool IsBuildMode()
    {
        return false;
    }

    public override void PrepareToMapStart()
    {
        base.PrepareToMapStart();
    }

    public void RequestOutsideOrder(UnitType unitType)
    {
        customDeliveOrder.Add(unitType);
    }

    /// <summary>
    /// Forces Ready so the wave counts as finished.
    /// </summary>
    public void DeathBase()
    {
        myState = HESpawnerState.Ready;
    }

    /// <summary>
    /// True only while Idle, the only state in which TryOrder accepts units.
    /// </summary>
    public bool IsOrderFree()
    {
        bool result = false;
        if (myState == HESpawnerState.Idle)
        {
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Adds count copies of the type; ignored outside Idle.
    /// </summary>
    public void TryOrder(UnitType unitType, int count)
    {
        if (myState == HESpawnerState.Idle)
        {
            for (int i = 0; i < count; i++)
            {
                deliveOrder.Add(unitType);
            }
        }
    }

    /// <summary>
    /// True in Ready and also in Idle, when no wave is in progress.
    /// </summary>
    public bool IsWaveReady()
    {
        return myState == HESpawnerState.Ready || myState==HESpawnerState.Idle;
    }
}
