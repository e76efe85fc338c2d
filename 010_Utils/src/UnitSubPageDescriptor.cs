/*
 * Fills the %attack%, %armour% and %bounty% description tokens for a unit from its configurator's
 * shot damage, max health and bounty.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnitSubPageDescriptor : BaseSubPageDescriptor
{
    [SerializeField]
    private UnitConfigurator configurator;

    public override Dictionary<string, string> GetTokens()
    {
        Dictionary<string, string> ret = new Dictionary<string, string>();
        ret.Add("%attack%", configurator.OnShotDamage.ToString());
        ret.Add("%armour%", configurator.MaxHealth.ToString());
        ret.Add("%bounty%", configurator.Bounty.ToString());
        return ret;
    }
}
