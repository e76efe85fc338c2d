/*
 * Base of the component containers: it stores the wrapped GameObject and its transform, gathers
 * death explosion particle systems and card effect objects, and holds the weapon, dummy and health
 * indicator fields that derived containers fill. InitArrayOfNamedObjects is the shared helper they
 * use to collect numbered children such as WeaponBase, WeaponBase1, WeaponBase2.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoComponentsContainer 
{
	public GameObject own;
	public Transform ownTf;

	public GameObject [] weapons;
	public Transform [] weaponsTf;

	public GameObject [] weaponsDummy;
	public Transform [] weaponsTfDummy;

	public GameObject [] weaponBases;
	public Transform [] weaponBasesTf;

	public GameObject [] weaponBasesDummy;
	public Transform [] weaponBasesTfDummy;

	public OnUnitHealthIndicator healthIndicator;
	public Transform healthIndicatorTf;

	public GameObject targetIndicator;
	public Transform targetIndicatorTf;
	
	public ParticleSystem [] deathExplosionPS;				// Explosion ParticleSystem attached to gameObject

	public GameObject cardEffects;			
	public Transform cardEffectsTf;
	public Dictionary <string, GameObject> cardEffectObjects;

	public GoComponentsContainer (GameObject go)
	{
		own = go;
		ownTf = go.transform;

		GameObject deathFx = GameObjectUtils.FindInChildren(own, "FX_death_explo", true);
		if(deathFx != null)
		{
            deathExplosionPS = deathFx.GetComponentsInChildren<ParticleSystem>();
		}
		else
		{
			// An empty array instead of null lets callers iterate deathExplosionPS directly.
			deathExplosionPS = new ParticleSystem[0];
		}

		// Init visible card effects
		cardEffects = GameObjectUtils.FindInChildren( own, "Cards", true);
		if( cardEffects != null)
		{
			cardEffectsTf = cardEffects.transform;
			// cardEffectObjects stays null when no Cards object exists.
			cardEffectObjects = new Dictionary<string, GameObject>( );

			for(int i = 0; i < cardEffectsTf.childCount; i++)
			{
				Transform effectTf = cardEffectsTf.GetChild(i);
				GameObject effectGo = effectTf.gameObject;

				// Entries are keyed by child name, so two direct children of Cards with the same
				// name make Add throw.
				cardEffectObjects.Add( effectGo.name, effectGo );
			}
		}
	}

	/// <summary>
	/// Initializes array of gameObjects based on searching child gameObjects with names starting with baseName
	/// plus consequent integers [1+].
	/// </summary>
	/// <param name="baseName">Base name of children</param>
	/// <param name="objects">Found objects</param>
	/// <param name="transforms">Transforms of found objects</param>
	protected  void InitArrayOfNamedObjects( string baseName, out GameObject [] objects, out Transform [] transforms )
	{
		objects = null;
		transforms = null;

		// Initializing first
		List<GameObject> weaponObjList = new List<GameObject>();
		// The first lookup uses the bare name and later ones append the list count: for "Weapon"
		// it tries Weapon, then Weapon1, Weapon2 and so on, stopping at the first name not found,
		// so with Weapon2 absent, Weapon3 is never reached.
		GameObject go = GameObjectUtils.FindInChildren(own, baseName, true);
		while(go != null)
		{
			weaponObjList.Add(go);
			go = GameObjectUtils.FindInChildren(own, baseName+weaponObjList.Count, true);
		}

		// When nothing is found, both outputs stay null rather than empty, and callers test that
		// to decide which array to copy.
		if( weaponObjList.Count > 0 )
		{
			objects = new GameObject[weaponObjList.Count];
			weaponObjList.CopyTo( objects );

			transforms = new Transform [objects.Length];
			for( int i = 0; i < objects.Length; i++ )
			{
				transforms[i] = objects[i].transform;
			}
		}
	}
}
