// Stand-in for the Unity engine: physics and navigation. Nothing is simulated: every query answers
// "no hit" / "no path" and forces do nothing.
namespace UnityEngine
{
	/// <summary>
	/// Acceleration falls to 1 here, the same value as Impulse, so the two compare equal. In the
	/// engine Acceleration is 5.
	/// </summary>
	public enum ForceMode { Force, Acceleration, Impulse = 1, VelocityChange = 2 }

	public partial struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Collider collider { get; set; }
	}

	public static partial class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = default(RaycastHit); return false; }
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1) { return new Collider[0]; }
	}

	public partial class Collider : Component
	{
		public bool enabled { get; set; } = true;
		/// <summary>
		/// A zero-size box at the object's position, where the engine gives the collider's world
		/// bounds.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = default(RaycastHit); return false; }
	}

	public partial class Rigidbody : Component
	{
		public void AddForce(Vector3 force, ForceMode mode) { }
	}

	public partial struct NavMeshHit { public Vector3 position; public bool hit; }
	public partial class NavMeshPath { }
	public partial class NavMeshTriangulation { public Vector3[] vertices = new Vector3[0]; public int[] indices = new int[0], layers = new int[0]; }

	public static partial class NavMesh
	{
		static readonly string[] layers = { "Default", "Not Walkable", "Jump" };
		public static int GetNavMeshLayerFromName(string layerName) { return System.Array.IndexOf(layers, layerName); }
		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int passableMask, NavMeshPath path) { return false; }
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int allowedMask) { hit = default(NavMeshHit); return false; }
		public static NavMeshTriangulation CalculateTriangulation() { return new NavMeshTriangulation(); }
	}

	public partial class NavMeshAgent : Behaviour
	{
		public int walkableMask = -1, avoidancePriority = 50;
		public float radius = 0.5f, speed = 3.5f;
		public Vector3 velocity { get; set; }
		public Vector3 pathEndPosition { get { return transform.position; } }
		public bool SetPath(NavMeshPath path) { return false; }
	}

	public partial class NavMeshObstacle : Behaviour { public float radius = 0.5f; }
}
