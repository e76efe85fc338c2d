/*
 * Makes a pooled shape object look like a unit's shadow. StartWorking marks it as not releasable
 * and shows it. When its source trail is a UnitShadowTrail, it also copies the shared materials
 * and mesh of the prefab that trail names. Abandon hides the object and sets canRelease again, so
 * StartWorking clears the flag and Abandon restores it.
 */
using UnityEngine;

public class UnitShapeShadowTrail : ShapeTrail
{
    private MeshRenderer meshRenderer;
    private MeshFilter meshFilter;

	public override void MyStart()
	{
		base.MyStart();
		meshRenderer = GetComponent<MeshRenderer>();
		meshFilter = GetComponent<MeshFilter>();
    }

    /// <summary>
    /// Fetches the component on demand, so it also works on a prefab whose MyStart has not run.
    /// </summary>
    private MeshRenderer GetMeshRenderer()
    {
        if(!meshRenderer)
        {
            meshRenderer = gameObject.GetComponent<MeshRenderer>();
        }
        return meshRenderer;
    }

    private MeshFilter GetMeshFilter()
    {
        if(!meshFilter)
        {
            meshFilter = gameObject.GetComponent<MeshFilter>();
        }
        return meshFilter;
    }

	public override void StartWorking()
	{
		base.StartWorking();
		canRelease = false;
		SetVisible(true);
		UnitTrail sourceTrail = GetSourceTrail();
		// Nothing is copied unless MyStart has cached both components.
		if(sourceTrail != null && meshRenderer != null && meshFilter != null)
        {
			UnitShadowTrail shadowTrail = sourceTrail as UnitShadowTrail;
			if(shadowTrail != null)
			{
                GameObject prefab = trailController.GetPrefabByName(shadowTrail.trailPrefabName.ToString());
				if(prefab)
				{
                    UnitShapeShadowTrail shapeShadowTrail = prefab.GetComponent<UnitShapeShadowTrail>();
                    if (shapeShadowTrail != null)
                    {
                        meshRenderer.materials = shapeShadowTrail.GetMeshRenderer().sharedMaterials;
                        meshFilter.mesh = shapeShadowTrail.GetMeshFilter().sharedMesh;
                    }
				}
			}
			else
			{
				// Logged when the source trail exists but is of another type.
				DebugExtension.LogWarning("UnitShadowTrail not found");
			}
		}
    }

	public override void Abandon()
	{
		base.Abandon();
		SetVisible(false);
		canRelease = true;
    }
}
