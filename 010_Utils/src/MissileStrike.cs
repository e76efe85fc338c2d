/*
 * Fires a configured salvo of missiles through a MissileStrikeWeaponController. CommonInit hands
 * the controller its owner, components, battle layers, prefab names and shooter scattering.
 * StartStrike sets count, damage, start shift and card id, restores full health, copies these onto
 * the controller and starts firing. While Enabled, each fixed tick updates the controller as long
 * as it reports ammo. It then stops fire and goes back to Disabled.
 */
using UnityEngine;


public class MissileStrike : BuildingObject
{
    private enum InternalState
    {
        Disabled,
        Enabled,
    }

    public HCString[] missilePrefabNames;
    public ScatteringFieldWithObjectsCollection shooterScattering;

    private Attributes.BattleLayer[] reachableBattleLayers;

    private int missilesCount;
    private float damagePerMissile;
    private Vector3 startPointShift;

    private float delayBetweenMissiles;

    private MissileStrikeWeaponController weaponController;

    private InternalState msState;

    // ============================================================================================================================

    public MissileStrike()
        : base()
    {
        
    }

    protected override void CommonInit()
    {
        // Set before base.CommonInit so they are already in place when the base initialisation
        // runs.
        supressHealthIndicator = true;
        supressProgressIndicator = true;

        base.CommonInit();

        ArmedObjectConfigurator configurator = buildingConfigurator as ArmedObjectConfigurator;

        // Only the delay between shots comes from configuration; the count and damage arrive per
        // strike.
        delayBetweenMissiles = configurator.DelayBetweenShotsInRound;
        reachableBattleLayers = configurator.ReachableBattleLayers;

        weaponController = new MissileStrikeWeaponController();
        weaponController.SetOwner(this);
        weaponController.SetComponents(components);
        weaponController.SetReachableBattleLayers(reachableBattleLayers);
        weaponController.SetProjectilePrefabNames(HCString.ConvertCollection(missilePrefabNames));
        weaponController.SetShooterScattering(shooterScattering);

        // Starts idle with fire stopped until StartStrike.
        SwitchToDisabled();
    }

    // ============================================================================================================================

    public override void MyFixedUpdate()
    {
        base.MyFixedUpdate();

        ProcessStates();
    }

    // ============================================================================================================================

    public void StartStrike(int missilesCount, float damagePerMissile, Vector3 startPointShift, string ownCardId = null)
    {
        this.missilesCount = missilesCount;
        this.damagePerMissile = damagePerMissile;
        this.startPointShift = startPointShift;

        weaponController.OwnCardId = ownCardId;

        // Each strike starts at full health.
        Health = MaxHealth;

        // Must run before SwitchToEnabled so StartFire sees the new round settings.
        TuneUpWeapon();
        SwitchToEnabled();
    }

    // ============================================================================================================================

    private void TuneUpWeapon()
    {
        weaponController.Damage = damagePerMissile;
        weaponController.DelayBetweenShootsInRound = delayBetweenMissiles;
        // The missile count becomes the round size, which makes HasAmmo false once that many shots
        // are out.
        weaponController.MaxShootsInRound = missilesCount;
        weaponController.SetStartPointShift(startPointShift);
    }

    // ============================================================================================================================

    private void ProcessStates()
    {
        switch (msState)
        {
            case InternalState.Disabled:
            {
                ProcessDisabled();
            } break;
            case InternalState.Enabled:
            {
                ProcessEnabled();
            } break;
        }
    }

    private void ProcessDisabled()
    {
    }

    private void ProcessEnabled()
    {
        // Updates only while ammo remains; the first tick without ammo disables the strike.
        if (weaponController.HasAmmo())
        {
            weaponController.FixedUpdate();
        }
        else
        {
            SwitchToDisabled();
        }
    }

    // ============================================================================================================================

    private void SwitchToDisabled()
    {
        msState = InternalState.Disabled;

        weaponController.StopFire();
    }

    private void SwitchToEnabled()
    {
        msState = InternalState.Enabled;

        weaponController.StartFire();
    }
}
