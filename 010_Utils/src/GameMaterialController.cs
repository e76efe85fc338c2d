/*
 * Applies configured materials by calling Init on each MaterialChanger that FindObjectsOfType
 * returns.
 */
using UnityEngine;

public class GameMaterialController
{
	public GameMaterialController()
	{
	}
	
	public void Init()
	{
		MaterialChanger[] changers = Object.FindObjectsOfType<MaterialChanger>();
		foreach (MaterialChanger changer in changers)
		{
			changer.Init();
		}	
	}
}
