/*
 * Adds an HCDecoration to every decal mesh renderer in the scene, so DecorationController.Init,
 * which BattleControllers calls afterwards, treats the decals as decorations.
 */
using UnityEngine;

public class DecalsController
{
	public DecalsController ()
	{
	}
    
    public void Init()
    {
        DS_DecalsMeshRenderer[] objs = Object.FindObjectsOfType<DS_DecalsMeshRenderer>();
        foreach(DS_DecalsMeshRenderer decal in objs)
        {
            decal.gameObject.AddComponent<HCDecoration>();
        }
    }

    public void Deinit()
    {
    }
}
