/*
 * Collects a building's child objects and components once, at construction, so other code can
 * reach them through fields instead of searching the hierarchy again. After the base class records
 * the owning object and its death and card effects, this looks up Root and its Selector, MainGfx
 * and MainGfxDestroyed children, then the fitting collider, the progress and health indicators,
 * the GFX switcher and the damaged particle systems. Fields whose child is absent stay null,
 * except damagedFxPS, which becomes an empty array.
 */
using UnityEngine;

public class BuildingComponentContainer: SGOComponentsContainer
{
	public GameObject root;
	public Transform rootTf;
	public GameObject selector = null;
	public Transform selectorTf = null;
	public GameObject gfx = null;
	public Transform gfxTf = null;
	public GameObject gfxDestroyed = null;
	public Transform gfxDestroyedTf = null;

	public ParticleSystem [] damagedFxPS;

	public Animation animation = null;

	public GameObject progressObject;
	public Transform progressObjectTf;
	public OnProgressIndicator progressIndicator;

	public GameObject FittingObject;
	public Transform FittingObjectTf;
	public Collider FittingCollider;

	public GameObject minimapMarker;
	public Transform minimapMarkerTf;

	public GameObject captureIndicator;
	public Transform captureIndicatorTf;

	public OnUnitHealthIndicator healthIndicatorObj;

	public BuildingGFXContentSwitcher buildingGFXSwitcher = null;
	
	public BuildingComponentContainer (BuildingObject bcc): base(bcc)
	{
		rootTf = ownTf.FindChild ("Root");
		if (rootTf != null)
		{
			root = rootTf.gameObject;

			selectorTf = rootTf.FindChild ("Selector");
			if (selectorTf)
			{
				selector = selectorTf.gameObject;
			}

			gfxTf = rootTf.FindChild ("MainGfx");
			if (gfxTf)
			{
				gfx = gfxTf.gameObject;
				if(gfx)
				{
					animation = gfx.GetComponent<Animation>();
				}
			}
			gfxDestroyedTf = rootTf.FindChild ("MainGfxDestroyed");
			if (gfxDestroyedTf)
			{
				gfxDestroyed = gfxDestroyedTf.gameObject;
			}

			// MinimapMarker is searched under the building's own transform, not under Root, yet
			// only when Root exists.
			minimapMarkerTf = ownTf.FindChild ("MinimapMarker");
			if (minimapMarkerTf != null)
			{
				minimapMarker = minimapMarkerTf.gameObject;
			}
		}

		FittingObjectTf = ownTf.FindChild ("FittingCollider");

		if (FittingObjectTf != null)
		{
			FittingObject = FittingObjectTf.gameObject;
			if(FittingObject != null)
			{
				FittingCollider = FittingObject.GetComponent<Collider>();
			}
		}

		progressIndicator = own.GetComponentInChildren<OnProgressIndicator> ();
		if(progressIndicator != null)
		{
			progressObject = progressIndicator.gameObject;
			progressObjectTf = progressObject.transform;
			// The progress indicator starts hidden, together with all of its children.
			GameObjectUtils.SetVisibleRecursively(progressObject, false, null);
		}

		healthIndicatorObj = own.GetComponentInChildren<OnUnitHealthIndicator> ();
		if (healthIndicatorObj != null)
		{
			// Also fills the base class health fields, so code that works on any container finds
			// the same indicator.
			healthIndicator = healthIndicatorObj;
			healthIndicatorTf = healthIndicator.transform;
		}

		buildingGFXSwitcher =  bcc.GetComponent<BuildingGFXContentSwitcher> ();

		GameObject damageFx = GameObjectUtils.FindInChildren(own, "FX _damaged", true);
		if(damageFx != null)
		{
            damagedFxPS = damageFx.GetComponentsInChildren<ParticleSystem>();
		}
		else
		{
			// An empty array rather than null lets callers loop over damagedFxPS without a null
			// check.
			damagedFxPS = new ParticleSystem[0];
		}
	}
}
