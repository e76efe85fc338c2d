/*
 * An anti-air buggy whose initialisation configures weapon controller 0 from the unit's
 * configurator, and which reports its type string from the game options.
 */
using UnityEngine;

public class BuggyAirDefenceUnit : Unit
{
    protected override void CommonInit()
    {
        base.CommonInit();

        GetWeaponController(0).SetParams(new WeaponConfigurator(unitConfigurator), AC);
    }

    public override string ToString()
    {
        return GameOptions.GetInstance().buggyAaType;
    }
}
