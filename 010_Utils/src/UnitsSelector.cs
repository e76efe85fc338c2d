/*
 * Drives box selection of units: it shows the dragged screen rectangle as a quad just beyond the
 * camera's near plane and turns the same rectangle into the four side planes of a view volume.
 * SelectUnitsByRect reads the rectangle set by ConfigureRectWithScreenPoints and the farShift set
 * by PositionWithCamera, so those calls come first. It then rebuilds corners, mesh and planes and
 * passes itself to the local player, and UnitCanBeSelected tests a unit against those planes.
 * Point selection, reselection and inversion are forwarded to the players.
 */
using UnityEngine;

public class UnitsSelector : MonoBehaviour
{
	private Mesh _visualMesh;
    private DynamicMesh visualMeshWrapper;
    
	public Plane[] selectionPlanes;

	private Rect selScreenRect;
	private Vector3[] nearSelPoints;
	private Vector3[] farSelPoints;

	/// <summary>
	/// Keeps far corners inside the far clip plane; starts at 0.1 and is reset by
	/// PositionWithCamera to nearClipPlane + 0.2.
	/// </summary>
	private float farShift = 0.1f;
	private const float nearShift = 0.1f;

	// Use this for initialization
	private void Start()
	{
		CreateMesh();
		CreatePlanes();

		selScreenRect = new Rect();
		nearSelPoints = new Vector3[4];
		farSelPoints = new Vector3[4];

		MeshFilter meshFilter = GetComponent<MeshFilter>();
		meshFilter.sharedMesh = _visualMesh;
	}

	private void CreateMesh()
	{
		_visualMesh = new Mesh();
        // Mesh data goes through the DynamicMesh wrapper from the battle's controller, so
        // BattleControllers must be ready before Start.
        this.visualMeshWrapper = BattleControllers.GetDynamicMeshController().GetDynamicMesh(_visualMesh);
        
		// Placeholder quad whose corner order matches BuildSelectionVolume's, so ConfigureMesh can
		// overwrite vertices by index and triangles 0,1,3 and 1,2,3 still cover the rectangle.
		Vector3[] vertices = new Vector3[] {
			new Vector3(0, 0, 0),
			new Vector3(0, 1, 0),
			new Vector3(1, 1, 0),
			new Vector3(1, 0, 0)
		};
        this.visualMeshWrapper.Vertices = vertices;

		Vector2[] uv = new Vector2[] {
			new Vector2(0, 0),
			new Vector2(0, 1),
			new Vector2(1, 1),
			new Vector2(1, 0)
		};
        this.visualMeshWrapper.Uv = uv;

        int[] triangles = new int[] {
			0, 1, 3,
			1, 2, 3
		};
        this.visualMeshWrapper.Triangles = triangles;

        Vector3[] normals = new Vector3[] {
			new Vector3(0,0,1),
			new Vector3(0,0,1),
			new Vector3(0,0,1),
			new Vector3(0,0,1)
		};
        this.visualMeshWrapper.Normals = normals;
	}

	private void CreatePlanes()
	{
		Vector3 normal = new Vector3(0, 0, 1);
		selectionPlanes = new Plane[] { new Plane(normal, 0), new Plane(normal, 0),
										new Plane(normal, 0), new Plane(normal, 0) };
	}

	private void ConfigureMesh(Vector3[] faceVertices)
	{
		Vector3[] temp = this.visualMeshWrapper.Vertices;
		// Mesh vertices are in this object's local space, so the world corners are converted
		// before being written back through the Vertices setter.
		for (int i = 0; i < 4; i++) temp[i] = this.transform.InverseTransformPoint(faceVertices[i]);
		this.visualMeshWrapper.Vertices = temp;
	}

	private void ConfigurePlanes(Vector3[] faceVertices, Vector3[] terrainVertices)
	{
		for (int i = 0; i < selectionPlanes.Length; i++)
		{
			// Plane i passes through far corner i and the near edge from corner i to corner i+1,
			// wrapping so plane 3 uses near corners 0 and 3: one plane per rectangle side.
			this.selectionPlanes[i].Set3Points(terrainVertices[i],
											   faceVertices[(i + 1) % this.selectionPlanes.Length],
											   faceVertices[i]);
		}
	}

	private Rect GetSelectionScreenRect(Vector3 point1, Vector3 point2)
	{
		// MinMaxRect keeps the points as given, so a reversed drag gives negative size; e.g.
		// (300,200) to (100,400) starts with xMin 300 and xMax 100 and is swapped to 100..300.
		Rect rect = Rect.MinMaxRect(point1.x, point1.y, point2.x, point2.y);

		if (rect.xMin > rect.xMax)
		{
			float temp = rect.xMin;
			rect.xMin = rect.xMax;
			rect.xMax = temp;
		}
		if (rect.yMin > rect.yMax)
		{
			float temp = rect.yMin;
			rect.yMin = rect.yMax;
			rect.yMax = temp;
		}

		return rect;
	}

	private void BuildSelectionVolume(Camera camera, Vector3[] nearPoints, Vector3[] farPoints)
	{
		// ScreenToWorldPoint treats z as distance from the camera; with near 0.3 and far 1000,
		// near corners sit at 0.4 and, after PositionWithCamera, far corners at 999.5.
		nearPoints[0] = camera.ScreenToWorldPoint(new Vector3(selScreenRect.xMin, selScreenRect.yMin, camera.nearClipPlane + nearShift));
		farPoints[0] = camera.ScreenToWorldPoint(new Vector3(selScreenRect.xMin, selScreenRect.yMin, camera.farClipPlane - farShift));
		
		nearPoints[1] = camera.ScreenToWorldPoint(new Vector3(selScreenRect.xMin, selScreenRect.yMax, camera.nearClipPlane + nearShift));
		farPoints[1] = camera.ScreenToWorldPoint(new Vector3(selScreenRect.xMin, selScreenRect.yMax, camera.farClipPlane - farShift));
		
		nearPoints[2] = camera.ScreenToWorldPoint(new Vector3(selScreenRect.xMax, selScreenRect.yMax, camera.nearClipPlane + nearShift));
		farPoints[2] = camera.ScreenToWorldPoint(new Vector3(selScreenRect.xMax, selScreenRect.yMax, camera.farClipPlane - farShift));
		
		nearPoints[3] = camera.ScreenToWorldPoint(new Vector3(selScreenRect.xMax, selScreenRect.yMin, camera.nearClipPlane + nearShift));
		farPoints[3] = camera.ScreenToWorldPoint(new Vector3(selScreenRect.xMax, selScreenRect.yMin, camera.farClipPlane - farShift));
	}

	public void PositionWithCamera(Camera camera)
	{

		// Update rotation
		Quaternion camRotation = camera.transform.rotation;
		this.transform.rotation = camRotation;

		// Update position
		Vector3 position = camera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, camera.nearClipPlane + nearShift));
		base.transform.position = position;

		this.farShift = camera.nearClipPlane + 0.2f;
	}

	/// <summary>
	/// Show selection rectangle on screen
	/// </summary>
	/// <param name="show"></param>
	public void ShowRectangle(bool show)
	{
		GetComponent<Renderer>().enabled = show;
	}

	public void ConfigureRectWithScreenPoints(Vector3 point1, Vector3 point2)
	{
		this.selScreenRect = GetSelectionScreenRect(point1, point2);
	}

	public bool CanSelectWithRect()
	{
		// A click without dragging gives zero width or height, so rectangle selection is refused.
		return (selScreenRect.width > 0 && selScreenRect.height > 0);
	}

	public bool SelectUnitByPoint(Vector2 point, bool include_destroyed_buildings)
	{
		bool flag = false;
		foreach (Player plr in BattleControllers.GetPlayersController().GetPlayers())
		{
			plr.BlockSelectionNotify();												// Block all selection messages to be send to clients
			plr.SelectAllUnits(false);												// Deselect all units, that previously were selected	 
			// flag is tested first, so once one player has selected a unit, later players are only
			// deselected and their SelectUnitByPoint is not called.
			flag = flag || plr.SelectUnitByPoint(point, include_destroyed_buildings);	// Mark the (hopefully only one unit) found with given screen point
			plr.AllowSelectionNotify();												// Allow selection messages to be send to clients
		}
		return flag;
	}

	public bool ReselectByTargetType(Vector2 point)
	{
		bool result = false;
		Player plr = BattleControllers.GetPlayersController().GetLocalPlayer();

		result = plr.ReselectByTargetType(point);

		return result;
	}

	public bool InvertSelectionOnPoint(Vector2 point)
	{
        Player plr = BattleControllers.GetPlayersController().GetLocalPlayer();

        bool result = plr.InvertSelectionOnPoint(point);

        return result;
	}

	/// <summary>
	/// Select all space units, withing the mesh rectangle
	/// </summary>
	public void SelectUnitsByRect(Camera camera)
	{
		BuildSelectionVolume(camera, this.nearSelPoints, this.farSelPoints);
		ConfigureMesh(this.nearSelPoints);
		ConfigurePlanes(this.nearSelPoints, this.farSelPoints);
		Player localPlr = BattleControllers.GetPlayersController().GetLocalPlayer();

		foreach (Player plr in BattleControllers.GetPlayersController().GetPlayers())
		{ 
			// Deselect all units, which were previously selected for all players, but local one
			if (plr != localPlr)															
			{
				plr.BlockSelectionNotify();												// Block all selection messages to be send to clients
				plr.SelectAllUnits(false);												// Deselect all units, that previously were selected	 
				plr.AllowSelectionNotify();												// Allow selection messages to be send to clients
			}
		}

		// Select units, withing the selection rect
		localPlr.BlockSelectionNotify();												// Block all selection messages to be send to clients
		localPlr.SelectUnitsBySelector(this);											// Mark all local player's units as selected
		localPlr.AllowSelectionNotify();												// Allow selection messages to be send to clients
	}

	public bool UnitCanBeSelected(ObvoNexGameObject unit)
	{
		bool selective = false;

		// Non-Selective units set selective to true and are therefore reported as not selectable.
		if (unit.Selective)
		{
            // Selective units need a Collider on their GameObject, and its bounds centre is the
            // tested point.
            var bc = unit.GetGameObject().GetComponent<Collider>();

            Vector3 unitPosition = bc.bounds.center;

			// A unit is inside only if GetSide is false for all four planes; the loop stops at the
			// first plane returning true.
			for (int i = 0; i < selectionPlanes.Length && selective == false; i++)
			{
				selective = selective || selectionPlanes[i].GetSide(unitPosition);
			}
		}
        else
        {
            selective = true;
        }

        return !selective;
	}
    
    public void Init()
    {
    }

}
