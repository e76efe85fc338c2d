/*
 * Describes a building sub-page: only the %armour% token, taken from the fog-revealing
 * configurator's max health, plus an optional extra description text ID.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildingSubPageDescriptor : BaseSubPageDescriptor
{
    [SerializeField]
    private FogRevealingObjectConfigurator configurator;
    
    /// <summary>
    /// Left empty when there is none; UISubPage then hides its extra description text.
    /// </summary>
    [SerializeField]
    private string additionalDescriptionID;
    public string AdditionalDescrID { get { return additionalDescriptionID; } }

    public override Dictionary<string, string> GetTokens()
    {
        Dictionary<string, string> ret = new Dictionary<string, string>();
        ret.Add("%armour%", configurator.MaxHealth.ToString());
        return ret;
    }
}
