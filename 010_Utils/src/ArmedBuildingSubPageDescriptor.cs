/*
 * Fills the %attack%, %armour% and %bounty% description tokens for an armed object from its
 * configurator's shot damage, max health and bounty.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArmedBuildingSubPageDescriptor : BaseSubPageDescriptor
{
    [SerializeField]
    private ArmedObjectConfigurator configurator;

    public override Dictionary<string, string> GetTokens()
    {
        Dictionary<string, string> ret = new Dictionary<string,string>();
        // Add throws on a duplicate key, so each placeholder can appear only once.
        ret.Add("%attack%", configurator.OnShotDamage.ToString());
        ret.Add("%armour%", configurator.MaxHealth.ToString());
        ret.Add("%bounty%", configurator.Bounty.ToString());
        return ret;
    }
}
