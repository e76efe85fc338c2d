/*
 * Gathers a building's separate air and ground weapon parts on top of the common building lookup.
 * Under Root it searches, at any depth, for an air and a ground weapon base, each with an optional
 * weapon inside it, plus a matching dummy pair for each. Where the inner weapon is missing, the
 * base itself is stored as the weapon. Air and ground weapon colliders are looked up under the
 * building's own transform. Without Root nothing here is searched and every weapon field stays
 * null.
 */
using UnityEngine;

public class CombinedTurretBuildingComponentsContainer: BuildingComponentContainer
{
	public GameObject weaponColliderAir;
	public Transform weaponColliderAirTf;

	public GameObject weaponColliderGround;
	public Transform weaponColliderGroundTf;

	public GameObject weaponBase_air;
	public Transform weaponBaseTf_air;
	public GameObject weaponBase_air_Dummy;
	public Transform weaponBaseTf_air_Dummy;

	public GameObject weaponBase_ground;
	public Transform weaponBaseTf_ground;
	public GameObject weaponBase_ground_Dummy;
	public Transform weaponBaseTf_ground_Dummy;

	public GameObject weapon_air;
	public Transform weaponTf_air;
	public GameObject weapon_air_Dummy;
	public Transform weaponTf_air_Dummy;
	
	public GameObject weapon_ground;
	public Transform weaponTf_ground;
	public GameObject weapon_ground_Dummy;
	public Transform weaponTf_ground_Dummy;
	
	public AtlasAnimationController shooterAtlasAnimation;

	public CombinedTurretBuildingComponentsContainer (BuildingObject tbo): base(tbo)
	{
		if (rootTf != null)
		{
			if( gfx != null)
			{
				// The atlas animation controller, if any, sits on the MainGfx object found by the
				// base constructor.
				shooterAtlasAnimation = gfx.GetComponent<AtlasAnimationController>();
			}

			// Weapons
			root= rootTf.gameObject;
			
			weaponBase_air = GameObjectUtils.FindInChildren(root, "WeaponBase_air", true);
			if (weaponBase_air != null)
			{
				weaponBaseTf_air = weaponBase_air.transform;
			}
			
			weaponBase_ground = GameObjectUtils.FindInChildren(root, "WeaponBase_ground", true);
			if (weaponBase_ground != null)
			{
				weaponBaseTf_ground = weaponBase_ground.transform;
			}
			
			// The weapon search is limited to the base found above, so a Weapon_air under another
			// branch is not picked up.
			if (weaponBase_air != null)
			{
				weapon_air = GameObjectUtils.FindInChildren(weaponBase_air, "Weapon_air", true);
				if ( weapon_air != null)
				{
					weaponTf_air = weapon_air.transform;
				}
				else
				{
					// With no separate Weapon_air child, the base object itself acts as the
					// weapon, so weapon_air is set whenever weaponBase_air is.
					weapon_air = weaponBase_air;
					weaponTf_air = weaponBaseTf_air;
				}
			}
			
			if (weaponBase_ground != null)
			{
				weapon_ground = GameObjectUtils.FindInChildren(weaponBase_ground, "Weapon_ground", true);
				if (weapon_ground != null)
				{
					weaponTf_ground = weapon_ground.transform;
				}
				else
				{
					weapon_ground = weaponBase_ground;
					weaponTf_ground = weaponBaseTf_ground;
				}
			}
			
			
			// weapon dummies
			
			weaponBase_air_Dummy = GameObjectUtils.FindInChildren(root, "WeaponBase_air_Dummy", true);
			// Dummy parts follow the same rules as the real ones: search under Root, then look for
			// the weapon inside its base, falling back to the base.
			if (weaponBase_air_Dummy != null)
			{
				weaponBaseTf_air_Dummy = weaponBase_air_Dummy.transform;
			}
			
			weaponBase_ground_Dummy = GameObjectUtils.FindInChildren(root, "WeaponBase_ground_Dummy", true);
			if (weaponBase_ground_Dummy != null)
			{
				weaponBaseTf_ground_Dummy = weaponBase_ground_Dummy.transform;
			}
			
			if (weaponBase_air_Dummy != null)
			{
				weapon_air_Dummy = GameObjectUtils.FindInChildren(weaponBase_air_Dummy, "Weapon_air_Dummy", true);
				if ( weapon_air_Dummy != null)
				{
					weaponTf_air_Dummy = weapon_air_Dummy.transform;
				}
				else
				{
					weapon_air_Dummy = weaponBase_air_Dummy;
					weaponTf_air_Dummy = weaponBaseTf_air_Dummy;
				}
			}
			
			if (weaponBase_ground_Dummy != null)
			{
				weapon_ground_Dummy = GameObjectUtils.FindInChildren(weaponBase_ground_Dummy, "Weapon_ground_Dummy", true);
				if (weapon_ground_Dummy != null)
				{
					weaponTf_ground_Dummy = weapon_ground_Dummy.transform;
				}
				else
				{
					weapon_ground_Dummy = weaponBase_ground_Dummy;
					weaponTf_ground_Dummy = weaponBaseTf_ground_Dummy;
				}
			}
			
			
			// collider
			weaponColliderAirTf = ownTf.FindChild("WeaponCollider_air");

			// FindChild on ownTf matches only direct children of the building, unlike the deep
			// searches above.
			if (weaponColliderAirTf != null)
			{
				weaponColliderAir = weaponColliderAirTf.gameObject;
			}

			weaponColliderGroundTf = ownTf.FindChild("WeaponCollider_ground");

			if (weaponColliderGroundTf != null)
			{
				weaponColliderGround = weaponColliderGroundTf.gameObject;
			}
		}
	}

    /// <summary>
    /// Returns the ground collider when one exists, otherwise the air collider, which may itself be
    /// null; with both present, the ground one wins.
    /// </summary>
    public GameObject WeaponCollider
    {
        get
        {
            GameObject collider = weaponColliderAir;

            if(weaponColliderGround != null)
            {
                collider = weaponColliderGround;
            }

            return collider;
        }
    }
}
