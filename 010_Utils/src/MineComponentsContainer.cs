/*
 * Gathers a mine projectile's parts. These are Root, the MainGfx under it with its Animation, the
 * first AtlasAnimation at or below MainGfx, and the WeaponCollider component on a WeaponCollider
 * child of the mine itself. The collider lookup does not depend on Root, so it is set even when
 * Root is missing.
 */
using UnityEngine;

public class MineComponentsContainer : GoComponentsContainer 
{
	public GameObject 					root;
	public Transform 					rootTf;

	public GameObject 					gfx;
	public Transform 					gfxTf;

	public Animation 		 			animation;
	public AtlasAnimation				atlasAnimation;

	public WeaponCollider 				weaponCollider;
	public Transform					weaponColliderTf;

	public MineComponentsContainer( MineProjectile mp ) : base( mp.gameObject ) 
	{
		rootTf = ownTf.FindChild ("Root");
		
		if (rootTf != null) 
		{
			// Root
			root= rootTf.gameObject;
			
			// Shooter GFX
			gfxTf = rootTf.FindChild ("MainGfx");
			
			if (gfxTf) 
			{
				gfx = gfxTf.gameObject;
				
				if (gfx) 
				{
					animation = gfx.GetComponent<Animation> ();
					atlasAnimation = gfx.GetComponentInChildren<AtlasAnimation> ();
				}
			}
		}

		weaponColliderTf = ownTf.FindChild("WeaponCollider");
		
		if (weaponColliderTf) 
		{
			GameObject weaponColliderObj = weaponColliderTf.gameObject;
			
			weaponCollider = weaponColliderObj.GetComponent<WeaponCollider> ();
		}
	}
}
