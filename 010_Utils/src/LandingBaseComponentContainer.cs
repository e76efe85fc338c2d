/*
 * Extends the building lookup with parts found under MainGfx. These are a dropship child with its
 * nested, animated landing_base_dropship object, and a level01 child that holds the base's own
 * Animation and a UnitMover object. Each group is looked up only when its parent child exists.
 */
using UnityEngine;

public class LandingBaseComponentContainer: BuildingComponentContainer
{
	public GameObject dropship;
	public Transform dropshipTf;
	public GameObject anim_dropship = null;
	public Transform adnim_dropshipTf = null;
	public Animation dropship_animation = null;
	public GameObject unit_mover = null;
	public Transform unit_moverTf = null;
	public Animation landingbase_animation = null;

	public LandingBaseComponentContainer (BuildingObject bcc) : base (bcc)
	{
		if (gfxTf)
		{
			dropshipTf = gfxTf.FindChild ("dropship");
			if (dropshipTf)
			{
				dropship = dropshipTf.gameObject;

				adnim_dropshipTf = dropshipTf.FindChild ("landing_base_dropship");
				anim_dropship = adnim_dropshipTf.gameObject;

				dropship_animation = anim_dropship.GetComponent<Animation>();
			}
			Transform levelTf = gfxTf.Find("level01");
			if (levelTf)
			{	
				landingbase_animation = levelTf.GetComponent<Animation>();
				unit_moverTf = levelTf.Find ("UnitMover");
				unit_mover = unit_moverTf.gameObject;
			}
		}
	}
}
