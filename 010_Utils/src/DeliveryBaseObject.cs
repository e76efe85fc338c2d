/*
 * Animates units that a spawner produces onto this delivery base, one unit at a time. OrderUnit
 * forwards requests to the owner's DeliverUnits. BornUnit, accepted only while Idle, attaches the
 * first unit to the next mover transform in rotation and plays the opening animation.
 * MyFixedUpdate then steps through Activation, CreateUnit (the mover clip) and Deactivation back
 * to Idle, at which point the unit is reparented and the spawner is notified. OutOfOrder marks the
 * base Destroyed at once, or defers that through deathFlag while a delivery is running. The wave
 * methods delegate to the spawner set by Assign.
 */
using System.Collections.Generic;
using UnityEngine;

public class DeliveryBaseObject : BuildingObject
{
    /// <summary>
    /// These clip names must exist in the container's Animation, because CommonInit reads their
    /// lengths.
    /// </summary>
    private const string StrActivation = "Activation";
    private const string StrDeactivation = "Deactivation";
    private const string StrIdle = "Idle";

    public UnitType[] acessibleUnitTypes;

    private DeliveryBaseComponentContainer DeliveryBaseComponents;
    /// <summary>
    /// A reusable buffer: each order adds one entry, passes the list on and clears it.
    /// </summary>
    private List<UnitType> OrderedUnits;

    private enum DeliveryBaseState
    {
        Idle = 0,
        Activation,
        CreateUnit,
        Deactivation,
        Destroyed
    }

    /// <summary>
    /// Activation, CreateUnit and Deactivation mean a delivery is in progress; Idle is the only
    /// state in which BornUnit and GenerateWave act.
    /// </summary>
    private DeliveryBaseState myState;
    private Transform OldParentForTarget;
    private LandingBaseSpawnerObject spawner = null;
    private Unit bornedUnit;
    private bool deathFlag;
    private string currentAddUnitAnimation = null;
    public GameObject[] movers;
    private float openDoorTime;
    private float closeDoorTime;
    private float maxDeliveTime;
    /// <summary>
    /// Round-robin index into the mover transforms; it wraps at the unitMoversTf count.
    /// </summary>
    private int currentMoverNumber;
    private Vector3 startPositionPoint;

    protected override void CommonInit()
    {
        base.CommonInit();
        FogRevealingObjectConfigurator configurator = buildingConfigurator as FogRevealingObjectConfigurator;
        viewRange = configurator.ViewRange;

        OrderedUnits = new List<UnitType>();
        DeliveryBaseComponents = new DeliveryBaseComponentContainer(this);
        myState = DeliveryBaseState.Idle;
        deathFlag = false;

        // Clip lengths are read once; GetFullProcessTime adds them to the longest mover clip.
        openDoorTime = DeliveryBaseComponents.animation[StrActivation].length;
        closeDoorTime = DeliveryBaseComponents.animation[StrDeactivation].length;

        // With no mover transforms, startPositionPoint keeps its default value.
        if (DeliveryBaseComponents.unitMoversTf.Count > 0)
        {
            startPositionPoint = DeliveryBaseComponents.unitMoversTf[0].position;
            currentMoverNumber = 0;
        }
        maxDeliveTime = 0;
        // maxDeliveTime becomes the longest mover clip length; movers without UnitMoverOnBase, or
        // whose clip is missing, contribute 0 and are logged.
        for (int i = 0; i < movers.Length; i++)
        {
            UnitMoverOnBase uMover = movers[i].GetComponent<UnitMoverOnBase>();
            if (uMover != null)
            {
                float currentDeliveryTime = 0;

                if (DeliveryBaseComponents.animation[uMover.animationName] != null)
                {
                    currentDeliveryTime = DeliveryBaseComponents.animation[uMover.animationName].length;
                    DeliveryBaseComponents.animation[uMover.animationName].wrapMode = WrapMode.Once;
                    DeliveryBaseComponents.animation[uMover.animationName].normalizedTime = 1;
                    DeliveryBaseComponents.animation[uMover.animationName].normalizedTime = 0;
                }
                else
                {
                    Debug.Log("Wrong animation name in delivery base!");
                }
                if (currentDeliveryTime > maxDeliveTime)
                {
                    maxDeliveTime = currentDeliveryTime;
                }
            }
            else
            {
                DebugExtension.LogError("Unit mover don't contain: UnitMoverOnBase");
            }
        }

        // This subscription is undone in CommonDeinit.
        OutOfOrderObserver.Subscribe(OutOfOrder);
    }

    protected override void CommonDeinit()
    {
        base.CommonDeinit();
        OutOfOrderObserver.UnSubscribe(OutOfOrder);
    }

    public override void PrepareToMapStart()
    {
        base.PrepareToMapStart();
        ShowHealthIndicator(MutableApplicationSettings.Instance.permanentHealth);
        ShowProgressBar(false);
    }

    protected override void PrepareToDie()
    {
        base.PrepareToDie();

        ShowHealthIndicator(false);
        ShowDestroyAnimation();
    }


    // Отправить на развертывание юнита с последующим добавлением его на базу.
    public void OrderUnit(UnitType unitId)
    {
        Player player = GetOwner();
        if (player != null)
        {
            OrderedUnits.Add(unitId);
            player.DeliverUnits(GetId(), OrderedUnits);
            OrderedUnits.Clear();
        }
    }

    public void Assign(LandingBaseSpawnerObject so)
    {
        spawner = so;
    }

    public override void MyUpdate()
    {
        base.MyUpdate();
    }

    public override void MyFixedUpdate()
    {
        base.MyFixedUpdate();

        // When the opening animation ends, the unit is told to deliver and the mover clip chosen
        // in BornUnit starts.
        if (myState == DeliveryBaseState.Activation && !DeliveryBaseComponents.animation.IsPlaying(StrActivation))
        {
            bornedUnit.DoDeliver();
            myState = DeliveryBaseState.CreateUnit;

            DeliveryBaseComponents.animation.Play(currentAddUnitAnimation);
        }

        // When the closing animation ends, the base is Idle again. The unit's old parent is
        // restored and Delivered is called only when a spawner is assigned.
        if (myState == DeliveryBaseState.Deactivation && !DeliveryBaseComponents.animation.IsPlaying(StrDeactivation))
        {
            myState = DeliveryBaseState.Idle;
            DeliveryBaseComponents.animation.Play(StrIdle);

            if (spawner != null)
            {
                bornedUnit.transform.parent = OldParentForTarget;
                bornedUnit.Delivered();
                if (spawner != null)
                {
                    spawner.Delivered(bornedUnit);
                }
            }

            // A base that went out of service during delivery finishes this unit first and becomes
            // Destroyed only now. As in the direct path in OutOfOrder, spawner.DeathBase is
            // called here.
            if ( deathFlag )
            {
                myState = DeliveryBaseState.Destroyed;
                if (spawner != null)
                {
                    spawner.DeathBase();
                }
            }
        }
        else if(myState == DeliveryBaseState.CreateUnit && !DeliveryBaseComponents.animation.IsPlaying(currentAddUnitAnimation))
        {
            myState = DeliveryBaseState.Deactivation;
            DeliveryBaseComponents.animation.Play(StrDeactivation);
        }
    }

    public override void BornUnit(List<Unit> units)
    {
        // A BornUnit call outside Idle is ignored completely, including the base call.
        if (myState == DeliveryBaseState.Idle)
        {
            base.BornUnit(units);

            bornedUnit = null;
            if (units.Count > 0)
            {
                bornedUnit = units[0];
                bornedUnit.transform.eulerAngles = DeliveryBaseComponents.rootTf.eulerAngles;
                //Устанавливаем начальное положение на транспортиов базе.
                bornedUnit.transform.position = DeliveryBaseComponents.rootTf.position;
                bornedUnit.PrepareToDelive();
                OldParentForTarget = bornedUnit.transform.parent;
                
                if (DeliveryBaseComponents.unitMoversTf.Count > 0)
                {
                    //Назначаем ему этот трансформ для коррекции позиции.
                    bornedUnit.transform.parent = DeliveryBaseComponents.unitMoversTf[currentMoverNumber];
                }

                // Example with three mover transforms: successive deliveries use movers 0, 1, 2,
                // then 0 again.
                UnitMoverOnBase uMover = movers[currentMoverNumber].GetComponent<UnitMoverOnBase>();
                if (uMover != null)
                {
                    currentAddUnitAnimation = uMover.animationName;
                }
                currentMoverNumber++;
                if (currentMoverNumber >= DeliveryBaseComponents.unitMoversTf.Count)
                {
                    currentMoverNumber = 0;
                }

                bornedUnit.transform.localEulerAngles = Vector3.zero;
                bornedUnit.transform.localPosition = Vector3.zero;

                //Анимация раскрытия грузового модуля.
                DeliveryBaseComponents.animation[currentAddUnitAnimation].wrapMode = WrapMode.Once;
                DeliveryBaseComponents.animation[StrActivation].wrapMode = WrapMode.Once;
                DeliveryBaseComponents.animation[StrDeactivation].wrapMode = WrapMode.Once;
                DeliveryBaseComponents.animation.Play(StrActivation);
                myState = DeliveryBaseState.Activation;
            }
            else
            {
                DebugExtension.LogWarning("born 0 units!");
            }


        }
    }

    public bool IsAvailableUnitType(UnitType unitType)
    {
        bool ret = false;
        for (int i = 0; i < acessibleUnitTypes.Length; i++)
        {
            if (acessibleUnitTypes[i] == unitType)
            {
                ret = true;
                break;
            }
        }
        return ret;
    }

    public float GetFullProcessTime()
    {
        // Example: opening 1.5 s, closing 1 s and mover clips of 2 s and 3 s give 1.5 + 1 + 3 =
        // 5.5 s.
        return openDoorTime + closeDoorTime + maxDeliveTime;
    }

    public Vector3 GetStartPosition()
    {
        return startPositionPoint;
    }

    public bool IsReadySpawn()
    {
        return (myState == DeliveryBaseState.Idle);
    }

    private void OutOfOrder(ObvoNexGameObject sgo)
    {
        // Mid-delivery, only the flag is set, so MyFixedUpdate can finish the unit first;
        // otherwise the base is Destroyed at once and the spawner is told.
        if (myState == DeliveryBaseState.Activation ||
            myState == DeliveryBaseState.CreateUnit ||
            myState == DeliveryBaseState.Deactivation)
        {
            deathFlag = true;
        }
        else
        {
            myState = DeliveryBaseState.Destroyed;
            if (spawner != null)
            {
                spawner.DeathBase();
            }
        }
    }

    public bool IsOrderFree()
    {
        bool ret = false;
        if (spawner != null)
        {
            // Because && binds tighter than ||, a Destroyed base reports true whenever a spawner
            // is assigned, whatever the spawner's own state.
            ret = spawner.IsOrderFree() && (myState == DeliveryBaseState.Idle) || (myState == DeliveryBaseState.Destroyed);
        }
        else
        {
            DebugExtension.LogError("cannot assigned with spawner");
        }
        return ret;
    }

    public void GenerateWave(UnitType unitType, int count)
    {
        // A request is dropped without notice unless a spawner is assigned, the type is listed in
        // acessibleUnitTypes and the base is Idle.
        if (spawner != null && IsAvailableUnitType(unitType) && myState == DeliveryBaseState.Idle)
        {
            spawner.TryOrder(unitType, count);
        }
    }

    public bool IsWaveReady()
    {
        bool ret = false;
        if (spawner != null)
        {
            ret = spawner.IsWaveReady();
        }
        return ret;
    }

    public void StartWave()
    {
        if (spawner != null)
        {
            spawner.LetsAtack();
        }
    }
}
