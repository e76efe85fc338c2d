/*
 * Builds a turret's weapon arrays from numbered WeaponBase, Weapon and dummy children found at any
 * depth under the building. When only weapons or only weapon bases exist, the other array gets a
 * copy, so both hold the same objects. The WeaponCollider direct child of the building is stored
 * too. None of this is searched without Root.
 */
using System;
using UnityEngine;

public class TurretBuildingComponentsContainer: BuildingComponentContainer
{
	public GameObject weaponCollider;
	public Transform weaponColliderTf;

	public TurretBuildingComponentsContainer (TurretBuildingObject tbo) : base (tbo)
	{
		if (rootTf != null)
		{
			// Root
			root= rootTf.gameObject;

			// Weapon bases
			InitArrayOfNamedObjects("WeaponBase", out weaponBases, out weaponBasesTf);
			// Weapons
			InitArrayOfNamedObjects("Weapon", out weapons, out weaponsTf);

			// Check if dummies should be considered weapons or weapon bases
			if ( weapons == null && weaponBases != null )
			{
				// Example: WeaponBase and WeaponBase1 found with no Weapon gives weapons a
				// separate two-element array referencing those two objects in the same order.
				weapons = new GameObject[weaponBases.Length];
				System.Array.Copy( weaponBases, weapons, weaponBases.Length );
				
				weaponsTf = new Transform[weaponBasesTf.Length];
				System.Array.Copy( weaponBasesTf, weaponsTf, weaponBasesTf.Length );
			}
			else if ( weaponBases == null && weapons != null )
			{
				weaponBases = new GameObject[weapons.Length];
				System.Array.Copy( weapons, weaponBases, weapons.Length );
				
				weaponBasesTf = new Transform[weaponsTf.Length];
				System.Array.Copy( weaponsTf, weaponBasesTf, weaponsTf.Length );
			}
			
			InitArrayOfNamedObjects("WeaponBase_Dummy", out weaponBasesDummy, out weaponBasesTfDummy);
			InitArrayOfNamedObjects("Weapon_Dummy", out weaponsDummy, out weaponsTfDummy);
			
			// Check if dummies should be considered weapons or weapon bases
			if( weaponsDummy == null && weaponBasesDummy != null )
			{
				weaponsDummy = new GameObject[weaponBasesDummy.Length];
				System.Array.Copy( weaponBasesDummy, weaponsDummy, weaponBasesDummy.Length );
				
				weaponsTfDummy = new Transform[weaponBasesTfDummy.Length];
				System.Array.Copy( weaponBasesTfDummy, weaponsTfDummy, weaponBasesTfDummy.Length );
			}
			else if( weaponBasesDummy == null && weaponsDummy != null )
			{
				weaponBasesDummy = new GameObject[weaponsDummy.Length];
				System.Array.Copy( weaponsDummy, weaponBasesDummy, weaponsDummy.Length );
				
				weaponBasesTfDummy = new Transform[weaponsTfDummy.Length];
				System.Array.Copy( weaponsTfDummy, weaponBasesTfDummy, weaponsTfDummy.Length );
			}
			

			// Unlike the numbered searches, FindChild matches only a direct child named
			// WeaponCollider, and only when Root exists.
			weaponColliderTf = ownTf.FindChild("WeaponCollider");
			if (weaponColliderTf != null)
			{
				weaponCollider = weaponColliderTf.gameObject;
			}
		}
	}
}
