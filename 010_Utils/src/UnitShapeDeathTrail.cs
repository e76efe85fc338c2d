/*
 * Makes a pooled shape object look like a unit's death trail. When it starts working, it finds the
 * UnitDeathTrail on the object it depends on and looks up the prefab named there through the trail
 * controller. It then copies that prefab's shared materials and mesh onto its own renderer and
 * filter.
 */
using UnityEngine;

public class UnitShapeDeathTrail : ShapeTrail
{
    private MeshRenderer meshRenderer;
    private MeshFilter meshFilter;

	public override void MyStart()
	{
		base.MyStart();
		// Cleared on start. Abandon in this class does not set it back.
		canRelease = false;
		meshRenderer = gameObject.GetComponent<MeshRenderer>();
		meshFilter = gameObject.GetComponent<MeshFilter>();
	}

    /// <summary>
    /// Fetches the component on demand, so it also works on a prefab whose MyStart has not run.
    /// </summary>
    private MeshRenderer GetMeshRenderer()
    {
        if (!meshRenderer)
        {
            meshRenderer = gameObject.GetComponent<MeshRenderer>();
        }
        return meshRenderer;
    }

    private MeshFilter GetMeshFilter()
    {
        if (!meshFilter)
        {
            meshFilter = gameObject.GetComponent<MeshFilter>();
        }
        return meshFilter;
    }

	public override void StartWorking()
	{
		base.StartWorking();
		SetVisible(true);
		ObvoNexGameObject d = GetDepend();
		if (d != null)
		{
			UnitDeathTrail trail = d.GetComponent<UnitDeathTrail>();
			if(trail != null)
			{
                GameObject prefab = trailController.GetPrefabByName(trail.trailPrefabName.ToString());
				if(prefab)
				{
                    UnitShapeDeathTrail shapeTrail = prefab.GetComponent<UnitShapeDeathTrail>();
                    if (shapeTrail)
                    {
                        // Uses this object's fields cached in MyStart, but the prefab's lazy
                        // getters.
                        meshRenderer.materials = shapeTrail.GetMeshRenderer().sharedMaterials;
                        meshFilter.mesh = shapeTrail.GetMeshFilter().sharedMesh;
                    }
				}
			}
			else
			{
				// Logged only when a depend object exists but has no UnitDeathTrail.
				DebugExtension.LogWarning("UnitShapeDeathTrail not found");
			}
		}
    }

	public override void Abandon()
	{
		base.Abandon();
	}
}
