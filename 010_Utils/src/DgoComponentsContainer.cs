/*
 * Collects a unit's parts: its RVO agent; Root with its selector, main graphics, shadow and
 * animation; the minimap marker; and numbered arrays of weapons, weapon bases, their dummies and
 * weapon colliders. The weapon arrays come from InitArrayOfNamedObjects, which stops at the first
 * missing number. When only weapons or only weapon bases exist, the other array is filled with a
 * copy, so code indexing either one finds the same objects. Dummies follow the same rule.
 */
using UnityEngine;

public class DgoComponentsContainer: GoComponentsContainer
{
	public GameObject root;
	public Transform rootTf;
	public GameObject selector;
	public Transform selectorTf;
	public GameObject gfx;
	public Transform gfxTf;
	public GameObject shadow;
	public Transform shadowTf;
	public GameObject minimapMarker;
	public Transform minimapMarkerTf;
	public GameObject [] weaponColliders;
	public Transform [] weaponCollidersTf;

	public Animation animation;

	public RVOAgent rvoAgent;

	public DgoComponentsContainer (Unit dgo): base(dgo.gameObject)
	{
		rvoAgent = dgo.GetComponent<RVOAgent> ();
		rootTf = ownTf.FindChild ("Root");
		if (rootTf != null)
		{
			root = rootTf.gameObject;

			// Weapon bases
			InitArrayOfNamedObjects("WeaponBase", out weaponBases, out weaponBasesTf);
			// Weapons
			InitArrayOfNamedObjects("Weapon", out weapons, out weaponsTf);

			// Check if dummies should be considered weapons or weapon bases
			if ( weapons == null && weaponBases != null )
			{
				// Example: two WeaponBase objects and no Weapon objects give weapons a new
				// two-element array holding those same two objects in the same order.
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


			selectorTf = rootTf.FindChild ("Selector");
			selector = selectorTf.gameObject;
			// MainGfx is found at any depth below Root, while Selector and Shadow are looked up
			// only as direct children of Root.
			gfx = GameObjectUtils.FindInChildren(root, "MainGfx", true);
			gfxTf = gfx.transform;
			shadowTf = rootTf.FindChild ("Shadow");
			if (shadowTf != null)
			{
				shadow = shadowTf.gameObject;
			}
			animation = gfx.GetComponent<Animation>();
		}
		// The minimap marker and the weapon colliders are searched from the unit's own object, so
		// they are set even when Root is missing.
		minimapMarkerTf = ownTf.FindChild ("MinimapMarker");
		if (minimapMarkerTf != null)
		{
			minimapMarker = minimapMarkerTf.gameObject;
		}
		// Weapon colliders
		InitArrayOfNamedObjects("WeaponCollider", out weaponColliders, out weaponCollidersTf);
	}
}
