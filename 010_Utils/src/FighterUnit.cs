/*
 * A fighter aircraft used for strikes on a single target. StartStrike restores health, places the
 * fighter on the ground plane at half the flight distance from the target along the incoming
 * direction, sets the target, and arms weapon controller 0 with the strike's limits, damage and
 * card id. It never moves from player orders: it uses DoNothingMover, DoMoveUnit and
 * SetBehaviorType are empty, and its default AI task is the fighter idle task.
 */
using UnityEngine;

public class FighterUnit : Unit
{
    public float flightDistance = 400f;
    public float maximalFlightHeight;
    public float minimalFlightHeight;
    public float maximalHeightToShootAt;
    public float maximalDistanceToTargetToShootAt;

    /// <summary>
    /// Set by StartStrike from the 2D incoming vector, with the vector's y used as the world z.
    /// </summary>
    public Vector3 IncomingDirection { get; private set; }

    /// <summary>
    /// Copied from the configurator's MaxSpeed during CommonInit.
    /// </summary>
    public float Speed { get; private set; }

    protected new WingedTiltController GetTiltController()
    {
        return base.GetTiltController() as WingedTiltController;
    }

    protected new FighterWeaponController GetWeaponController(int controllerIndex = 0)
    {
        return base.GetWeaponController() as FighterWeaponController;
    }

    protected override void CommonInit()
    {
        restrictCommonInit = true;
        base.CommonInit();

        IsAffectedByFogOfWar = false;
        Speed = unitConfigurator.MaxSpeed;

        this.ReplaceTiltController<WingedTiltController>();
        GetTiltController().HorizontalTiltAngularVelocity = 45f;

        // Points weapon base 0, and its dummy, at the unit's root. This must happen before the
        // controller is installed and SetComponents passes DgoComponents to it.
        DgoComponents.weaponBasesTf[0] = DgoComponents.rootTf;
        DgoComponents.weaponBases[0] = DgoComponents.root;

        DgoComponents.weaponBasesTfDummy[0] = DgoComponents.rootTf;
        DgoComponents.weaponBasesDummy[0] = DgoComponents.root;

        this.ReplaceWeaponControllers<FighterWeaponController>(1);
        GetWeaponController(0).SetComponents(DgoComponents);
        GetWeaponController(0).SetParams(new WeaponConfigurator(unitConfigurator), AC);

        this.ReplaceAnimationController<WingedUnitAnimationController>();

        // With DoNothingMover, movement is left to the AI tasks rather than to a path mover.
        this.ReplaceMover<DoNothingMover>();
    }

    public override string ToString()
    {
        return GameOptions.GetInstance().fighterType;
    }

    public override AITaskBase GetDefaultMovementTask()
    {
        return AITaskFactory.AiTaskFighterIdle(this);
    }

    public override void DoMoveUnit(Vector3 destPoint)
    {
    }

    public override void SetBehaviorType(string value)
    {
    }

    /// <summary>
    /// The start point is measured from the target's ground projection. For a target at (20, 5,
    /// 40), flightDistance 400 and incomingVector (0, 1), the fighter is placed at (20, 0, 240).
    /// </summary>
    public void StartStrike(ObvoNexGameObject target, Vector2 incomingVector, float damage, string ownCardId = null)
    {
        Health = MaxHealth;

        Bounds terrainBounds = BattleControllers.GetTerrainController().GetExtendedTerrainBounds();
        Vector3 terrainExtents = terrainBounds.extents;
        terrainExtents.y += 1;
        terrainBounds.extents = terrainExtents;

        Vector3 targetPosition = target.GetSimulationPosition();
        targetPosition.y = 0;

        float flightHalfDistance = flightDistance / 2;

        IncomingDirection = new Vector3(incomingVector.x, 0, incomingVector.y);
        IncomingDirection.Normalize();

        Vector3 comingPoint = new Ray(targetPosition, IncomingDirection).GetPoint(flightHalfDistance);

        SetObjectPosition(comingPoint);
        SetTarget(target);

        GetWeaponController(0).MaximalHeightToShootAt = maximalHeightToShootAt;
        GetWeaponController(0).MaximalDistanceToTargetToShootAt = maximalDistanceToTargetToShootAt;
        GetWeaponController(0).Damage = damage;
        // Reloads on every strike, after the limits and damage are set, so each pass starts with a
        // fresh load.
        GetWeaponController(0).Reload();
        GetWeaponController(0).OwnCardId = ownCardId;
    }

    /// <summary>
    /// Makes the base ReplaceMover callable from outside the unit.
    /// </summary>
    public new void ReplaceMover<TMover>() where TMover : Mover
    {
        base.ReplaceMover<TMover>();
    }

    /// <summary>
    /// Exposes the winged tilt controller's tilt root, for example for attaching visuals.
    /// </summary>
    public Transform GetTiltRootTransform()
    {
        return GetTiltController().TiltRootTf;
    }
}
