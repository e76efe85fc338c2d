/*
 * Holds per-level scene settings: spawn points, terrain objects, starting money and income,
 * rewards, deck cards and cost tables, some of them hidden from the inspector. It can also clear
 * spawn points at runtime and normalizes card strings while they are edited.
 */
using System.Collections.Generic;

using UnityEngine;

public class LevelOptions : MonoBehaviour {
	
	public GameObject [] spawnPoints;
	public GameObject terrainVolume;
	public GameObject terrainSurface;
	public Terrain unityTerrain;
	
	public GameObject airSurface;
	
	public GameObject[] beaconHights;
	
	public float positionSeedSize;
	
	public GameObject pointOnRoadMarker;

	public class HSRevards
	{
		public HCString name;
		public int reward;
	}
	
	public int StartMoney;
	public float IncrasePerSecond;
	
	public HSRevards[] rawerds;
	public bool RedefineDeck;
	public HCString[] cards;
	
	public int[] phaseCosts;
	
	[HideInInspector]
	public int[] unitCost;
	[HideInInspector]
	public int[] buildingCost;
	[HideInInspector]
	public List<GCBase> locationConditions;

	[HideInInspector]
	public string wave;
	
	[HideInInspector]
	public int[] BuildingCache;
	
	/// <summary>
	/// Destroys each spawn point object and then drops the array; Unity's Destroy takes effect at
	/// the end of the frame, so the objects still exist until then.
	/// </summary>
	public void ClearSpawnPoints()
	{
		for (int arrayIndex = 0; arrayIndex < spawnPoints.Length; ++arrayIndex)
		{
			Destroy(spawnPoints[arrayIndex]);
		}
		spawnPoints = null;
	}
	
	/// <summary>
	/// Unity calls this in the editor when values change, so every card's internalString is
	/// rewritten to the result of CutPath on each edit.
	/// </summary>
	void OnValidate()
	{
		if(cards != null)
		{
			foreach(HCString card in cards)
			{
				card.internalString = card.CutPath();
			}
		}
		
	}
}
