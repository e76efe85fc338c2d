/*
 * Wraps a graphics object that is reparented under this one, and applies a shared material across
 * this hierarchy, skipping materials that match the ignore masks.
 */
using UnityEngine;

public class HCHiddenGameObject : MonoBehaviour {
	Material myMaterial;
	GameObject myGfx;
	
	string[] subObjectsFilter = new string[]{
		"Selector",
		"control_FX"
	};
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void SetMaterial(Material _material)
	{
		myMaterial = _material;
		GameObjectUtils.SetSharedMaterialRecursively(gameObject, myMaterial, null, 
			new GameObjectUtils.MaterialsByNameFilter(ApplicationSettings.HiddenObjectMaterialsIgnoreMasks));
	}
	
	public void SetGfxObject(GameObject _go)
	{
		myGfx = _go; 
		foreach(string filter in subObjectsFilter)
		{
			// Children named in the filter are looked up and destroyed, which Unity does at the
			// end of the frame. _go must not be null.
			Transform sub = myGfx.transform.FindChild(filter);
			if(sub != null)
			{
				Destroy(sub.gameObject);
			}
		}
		myGfx.transform.parent = transform;
	}
	
	public void ReleaseGfxObject()
	{
		if(myGfx != null)
		{
			Destroy(myGfx);
			myGfx = null;
		}
	}
}
