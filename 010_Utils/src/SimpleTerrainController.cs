using UnityEngine;

/// <summary>
/// Flat terrain built for very low, low and medium terrain quality, when the Unity terrain is
/// hidden. It is the "SimpleTerrain" prefab from Resources (a flat collider over the unit square,
/// 0..1 on x and z) placed at the Unity terrain's position and scaled to its width and length, so it covers
/// the terrain's footprint at its base height. TerrainController takes its collider as the
/// terrain collider (camera raycasts, terrain bounds).
/// </summary>
public class SimpleTerrainController : MonoBehaviour
{
	private const string PrefabName = "SimpleTerrain";

	/// <summary>
	/// The live simple terrain, or null when none has been built in the current scene.
	/// </summary>
	public static SimpleTerrainController Instance { get; private set; }

	/// <summary>
	/// Builds the simple terrain over the scene's Unity terrain; does nothing when one exists.
	/// Without the prefab the object has no collider, which TerrainController treats as no
	/// terrain collider.
	/// </summary>
	public static void CreateSimpleTerrain()
	{
		if (Instance != null)
		{
			return;
		}
		GameObject prefab = Resources.Load(PrefabName, typeof(GameObject)) as GameObject;
		GameObject go = prefab != null ? Object.Instantiate(prefab) : new GameObject(PrefabName);
		if (prefab == null)
		{
			DebugExtension.LogError("SimpleTerrainController: prefab " + PrefabName + " not found");
		}
		Terrain terrain = Object.FindObjectOfType<Terrain>();
		if (terrain != null && terrain.terrainData != null)
		{
			go.transform.position = terrain.transform.position;
			Vector3 size = terrain.terrainData.size;
			go.transform.localScale = new Vector3(size.x, 1.0f, size.z);
		}
		SimpleTerrainController controller = go.GetComponent<SimpleTerrainController>();
		Instance = controller != null ? controller : go.AddComponent<SimpleTerrainController>();
	}

	private void Awake()
	{
		Instance = this;
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}
}
