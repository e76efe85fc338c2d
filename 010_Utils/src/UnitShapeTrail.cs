/*
 * Drives a pooled TrailRenderer that follows a moving unit. MyStart switches the renderer off with
 * zero time. StartWorking copies materials, widths and time from the prefab named by the depend
 * object's UnitMoveTrail, then sets canActivate. The next MyUpdate applies the stored time and
 * enables the renderer once. Abandon switches it off again.
 */
using UnityEngine;

public class UnitShapeTrail : ShapeTrail
{
    private TrailRenderer myTrail;
    /// <summary>
    /// Set by StartWorking, consumed by the next MyUpdate and cleared by Init.
    /// </summary>
    private bool canActivate;
    /// <summary>
    /// Trail time copied from the prefab and applied only when the renderer is enabled. If no
    /// prefab renderer is found, it keeps its previous value, which is 0 at first.
    /// </summary>
    private float timeTrail;

    public override void MyStart()
    {
        base.MyStart();
        myTrail = gameObject.GetComponent<TrailRenderer>();
        if (myTrail != null)
        {
            myTrail.enabled = false;
            // Zero time with the renderer off keeps it from drawing until activation.
            myTrail.time = 0;
        }
    }

	public override void Init(TrailController _trailController)
	{
		base.Init(_trailController);
		canActivate = false;
	}

	public override void MyUpdate()
	{
		base.MyUpdate();
		if(canActivate)
		{
            // Cleared first, so the renderer is enabled only once per StartWorking.
            canActivate = false;
			if(myTrail != null)
			{
                myTrail.time = timeTrail;
				myTrail.enabled = true;
			}
		}
	}

    private TrailRenderer GetTrailRenderer()
    {
        if(!myTrail)
        {
            myTrail = gameObject.GetComponent<TrailRenderer>();
        }
        return myTrail;
    }

	public override void StartWorking()
	{
		base.StartWorking();
		ObvoNexGameObject d = GetDepend();
		if (d != null)
		{
            UnitMoveTrail trailScript = d.GetComponent<UnitMoveTrail>();
            if (trailScript != null && myTrail != null)
            {
                myTrail.castShadows = false;
                myTrail.receiveShadows = false;
                // Set before the prefab lookup, so the renderer is enabled on the next update even
                // when no prefab or renderer is found. In that case it uses the last timeTrail.
                canActivate = true;
                GameObject prefab = trailController.GetPrefabByName(trailScript.trailPrefabName.ToString());
                if (prefab != null)
                {
                    UnitShapeTrail shapeTrail = prefab.GetComponent<UnitShapeTrail>();
                    if (shapeTrail)
                    {
                        // Read through the lazy getter, because the prefab's cached field may be
                        // unset.
                        TrailRenderer newTrail = shapeTrail.GetTrailRenderer();
                        if (newTrail)
                        {
                            myTrail.sharedMaterials = newTrail.sharedMaterials;
                            myTrail.startWidth = newTrail.startWidth;
                            myTrail.endWidth = newTrail.endWidth;
                            timeTrail = newTrail.time;
                        }
                    }
                }
            }
			else
			{
                DebugExtension.LogWarning("UnitMoveTrail not found");
			}
		}
		// Shown whether or not the depend object or its UnitMoveTrail was found.
		SetVisible(true);
    }

    public override void Abandon()
    {
        base.Abandon();
        if (myTrail != null)
        {
            myTrail.enabled = false;
        }
    }
}
