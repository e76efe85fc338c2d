/*
 * Builds a terrain lighting surface from a resource prefab. Init instantiates it at the origin,
 * places it in the game world, gives it a mesh covering the extended terrain area, and configures
 * its shared material for dynamic shading.
 */
using UnityEngine;

public static class TerrainLightingController
{
	private static GameObject controlledObject;

	public static void Init()
	{
		controlledObject = Object.Instantiate(Resources.Load("TerrainLightingSurface")) as GameObject;
		if (controlledObject == null)
		{
			DebugExtension.LogError("Unable to instantiate TerrainLightingSurface");
			return;
		}
		controlledObject.transform.position = Vector3.zero;
		GameWorld.GetInstance().PlaceObject(controlledObject, null);
		CreateMesh();
		ConfigureMaterial();
	}

	public static void Deinit()
	{
		controlledObject = null;
	}

	private static void CreateMesh()
	{
		Bounds unityTerrainBounds = BattleControllers.GetTerrainController().GetUnityTerrainBounds();
		Bounds extendedTerrainBounds = BattleControllers.GetTerrainController().GetExtendedTerrainBounds();
		MeshFilter component = controlledObject.GetComponent<MeshFilter>();
		Mesh mesh = new Mesh();
		// Indices 0 to 3 are corners of the terrain bounds and 4 to 7 the matching corners of the
		// extended bounds, each at its box's lowest y.
		mesh.vertices = new Vector3[8]
		{
			new Vector3(unityTerrainBounds.min.x, unityTerrainBounds.min.y, unityTerrainBounds.min.z),
			new Vector3(unityTerrainBounds.min.x, unityTerrainBounds.min.y, unityTerrainBounds.max.z),
			new Vector3(unityTerrainBounds.max.x, unityTerrainBounds.min.y, unityTerrainBounds.min.z),
			new Vector3(unityTerrainBounds.max.x, unityTerrainBounds.min.y, unityTerrainBounds.max.z),
			new Vector3(extendedTerrainBounds.min.x, extendedTerrainBounds.min.y, extendedTerrainBounds.min.z),
			new Vector3(extendedTerrainBounds.min.x, extendedTerrainBounds.min.y, extendedTerrainBounds.max.z),
			new Vector3(extendedTerrainBounds.max.x, extendedTerrainBounds.min.y, extendedTerrainBounds.min.z),
			new Vector3(extendedTerrainBounds.max.x, extendedTerrainBounds.min.y, extendedTerrainBounds.max.z)
		};
		// Ten triangles: eight form strips joining each inner edge to its outer edge, e.g. 0,1,4
		// and 1,5,4 on the min-x side, and the last two cover the whole outer rectangle.
		mesh.triangles = new int[30]
		{
			0, 1, 4, 1, 5, 4, 1, 3, 5, 3,
			7, 5, 3, 2, 7, 2, 6, 7, 2, 0,
			6, 0, 4, 6, 4, 6, 5, 5, 6, 7
		};
		// Inner and outer corners share UVs, with u running from 1 at min x to 0 at max x and v
		// from 1 at min z to 0 at max z.
		mesh.uv = new Vector2[8]
		{
			new Vector2(1f, 1f),
			new Vector2(1f, 0f),
			new Vector2(0f, 1f),
			new Vector2(0f, 0f),
			new Vector2(1f, 1f),
			new Vector2(1f, 0f),
			new Vector2(0f, 1f),
			new Vector2(0f, 0f)
		};
		component.mesh = mesh;
	}

	private static void ConfigureMaterial()
	{
		MeshRenderer component = controlledObject.GetComponent<MeshRenderer>();
		DynamicShadingConfgurator.ConfigureMaterial(component.sharedMaterial);
	}
}
