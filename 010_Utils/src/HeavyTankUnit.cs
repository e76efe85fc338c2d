/*
 * A heavy tank that configures weapon controller 0 and links its shooting visuals to the animation
 * controller. It subscribes on init and unsubscribes the same handler on deinit.
 */
using UnityEngine;

public class HeavyTankUnit : Unit
{
    protected override void CommonInit()
    {
        base.CommonInit();

        GetWeaponController(0).SetParams(new WeaponConfigurator(unitConfigurator), AC);
        GetWeaponController(0).ShootVisualsStartedObserver.Subscribe(GetAnimationController().OnShootVisualsStarted);
    }

    protected override void CommonDeinit()
    {
        base.CommonDeinit();
        // Must remove the same handler that CommonInit added, so a reused unit does not get
        // duplicate subscriptions.
        GetWeaponController(0).ShootVisualsStartedObserver.UnSubscribe(GetAnimationController().OnShootVisualsStarted);
    }

    public override string ToString()
    {
        return GameOptions.GetInstance().heavyTankType;
    }
}
