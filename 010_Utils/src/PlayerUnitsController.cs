using UnityEngine;
using System;

/// <summary>
/// Contains all the materials used on the players
/// Manages the creation of materials for each player, with their own color
/// </summary>
public class PlayerUnitsController
{
    private Material[] materialsForUnits;
    private Material[] materialsForBuildings;

    public PlayerUnitsController()
    {
    }
	
	/// <summary>
	/// Initializes the controller with the player description, which contains the players colors
	/// </summary>
	/// <param name="description">The description of the player, which contains the player color. </param>
    public void InitWithDescription(PlayerDescription description)
    {
        int i = 0;
        // There is one slot per UnitType value from 0 to 10; types without a material keep a null
        // entry.
        materialsForUnits = new Material[11];
        for (i = 0; i < materialsForUnits.Length; ++i)
        {
            string name = GameOptions.GetInstance().GetUnitMaterialName((UnitType)i);
            Material res = Resources.Load(name) as Material;

            if (res == null)
            {
                // NB : AbstractUnits do not have material.
                DebugExtension.Log("Material not found for " + ((UnitType)i));

                continue;
            }

            materialsForUnits[i] = UnityEngine.Object.Instantiate(res) as Material;
            if (materialsForUnits[i] == null)
            {
                throw new NullReferenceException(
                    "Unable to instantiate units material for player " + description.Id);
            }

            // Every material is a per-player instance tinted with the player color, so players
            // never share a colored material.
            Color32 c = new Color32(description.Color.R, description.Color.G, description.Color.B, description.Color.A);
            materialsForUnits[i].SetColor("_Color", c);
        }
        materialsForBuildings = new Material[14];
        for (i = 0; i < materialsForBuildings.Length; ++i)
        {
            string name = GameOptions.GetInstance().GetBuildingMaterialName((BuildingType)i);
            Material res = Resources.Load(name, typeof(Material)) as Material;
            // Buildings are instantiated twice, once here and again below, so each slot holds a
            // copy of a copy.
            Material instanse = res != null ? UnityEngine.Object.Instantiate(res) as Material : null;
            if (instanse == null)
            {
                // NB : Not all buildings have a material.
                continue;
            }

            materialsForBuildings[i] = UnityEngine.Object.Instantiate(instanse) as Material;
            if (materialsForBuildings[i] == null)
            {
                throw new NullReferenceException(
                    "Unable to instantiate buildings material for player " + description.Id);
            }

            Color32 c = new Color32(description.Color.R, description.Color.G, description.Color.B, description.Color.A);
            materialsForBuildings[i].SetColor("_Color", c);
        }
	}
    
    public Material GetMaterialByBuildingId(BuildingType build_type)
    {
        Material res = null;
        // Types outside 0 to 13 return null instead of throwing an index error.
        if ((int)build_type < 14 && build_type >= 0)
        {
            res = materialsForBuildings[(int)build_type];
        }
        return res;
    }
}
