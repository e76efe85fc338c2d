/// <summary>
/// Draws the main camera's view footprint on the minimap as a flat quad. init must run first: it
/// reads the base plane, the world collider and the camera from the camera controller, and it picks
/// the mesh height. It then builds a four-vertex mesh and turns the renderer off. Until then
/// projectionMesh is null and Update does nothing. Each frame, Update projects the camera frustum
/// onto the base plane and lifts every vertex to meshHeight.
/// </summary>
[UnityEngine.RequireComponent(typeof(UnityEngine.MeshFilter))]
[UnityEngine.RequireComponent(typeof(UnityEngine.MeshRenderer))]
public class MinimapFrustrumProjection : UnityEngine.MonoBehaviour
{
	private DynamicMesh projectionMesh;
	private UnityEngine.Plane basePlane;
	private UnityEngine.Collider worldCollider;
	private float meshHeight;
	private UnityEngine.Camera mainCamera;
	private void Update()
	{
		UnityEngine.Vector3[] vertices;
		if (projectionMesh != null)
		{
			// Collider not working under MiniMapCamera. So if it is set, we use it.
			// Otherwise we need another way to get little correct frustrum.
			if (worldCollider != null)
			{
				// The collider form of the projection is used whenever a world collider is set.
				// Otherwise the version that uses only the plane is used.
				vertices = CameraUtils.getFrustrumProjection(mainCamera, worldCollider, basePlane);
			}
			else
			{
				vertices = CameraUtils.getFrustrumProjection(mainCamera, basePlane);
			}
			for (int i = 0; i < vertices.Length; ++i)
			{
				// All vertices are flattened to one height, so the footprint draws as a flat shape
				// above the minimap.
				vertices[i].y = meshHeight;
			}
			
			projectionMesh.Vertices = vertices;
		}
	}

	public void init(UnityEngine.GameObject minimapTerrain)
	{
		RTSCameraController rtsController = BattleControllers.GetCameraController();
		basePlane = rtsController.GetBasePlane();
		worldCollider = rtsController.GetWorldCollider();
		mainCamera = rtsController.GetComponent<UnityEngine.Camera>();
		UnityEngine.Vector3 minimapPosition = minimapTerrain.transform.position;
		FogOfWarControler fogFoWarController = BattleControllers.GetFogOfWarController();
		// The mesh sits 1 unit above whichever is higher, the fog of war or the minimap. With
		// fowHeight 5 and a minimap at y 3 it ends up at 6.
		if (fogFoWarController.fowHeight < minimapPosition.y)
		{
			meshHeight = minimapPosition.y + 1.0f;
		}
		else
		{
			meshHeight = fogFoWarController.fowHeight + 1.0f;
		}
		createMesh();
		UnityEngine.MeshRenderer mr = GetComponent<UnityEngine.MeshRenderer>();
		// The renderer is switched off here and nothing in this class switches it back on.
		mr.enabled = false;
	}
	
	private void createMesh()
	{
		UnityEngine.Mesh newMesh = new UnityEngine.Mesh();
		UnityEngine.MeshFilter mf = GetComponent<UnityEngine.MeshFilter>();
		mf.sharedMesh = newMesh;
		
		projectionMesh = BattleControllers.GetDynamicMeshController().GetDynamicMesh(newMesh);
		UnityEngine.Vector3[] vertices = new UnityEngine.Vector3[4];
		
		
		float x = 0.0f;
		float z = 0.0f;
		float w = 1.0f;
		
		vertices[0] = new UnityEngine.Vector3(x, 0, z);
		vertices[1] = new UnityEngine.Vector3(x, 0, z + 1);
		vertices[2] = new UnityEngine.Vector3(x + w, 0, z + 1);
		vertices[3] = new UnityEngine.Vector3(x + w, 0, z);
		
		projectionMesh.Vertices = vertices;
		
		UnityEngine.Vector2[] uv = new UnityEngine.Vector2[4];
		
		uv[0] = new UnityEngine.Vector2(0, 0);
		uv[1] = new UnityEngine.Vector2(0, 1);
		uv[2] = new UnityEngine.Vector2(1, 1);
		uv[3] = new UnityEngine.Vector2(1, 0);
		
		projectionMesh.Uv = uv;
		
		// These two triangles, (0,1,3) and (1,2,3), cover the quad using vertex indices 0 to 3.
		// Update later replaces the vertices and keeps these indices.
		int[] tri = new int[6] {0, 1, 3, 1, 2, 3};
		
		projectionMesh.Triangles = tri;

		UnityEngine.Vector3[] normals = new UnityEngine.Vector3[]
		{
			new UnityEngine.Vector3(0.0f, 1.0f, 0.0f),
			new UnityEngine.Vector3(0.0f, 1.0f, 0.0f),
			new UnityEngine.Vector3(0.0f, 1.0f, 0.0f),
			new UnityEngine.Vector3(0.0f, 1.0f, 0.0f)
		};
		projectionMesh.Normals = normals;
	}
}
