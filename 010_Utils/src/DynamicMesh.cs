using UnityEngine;

/// <summary>
/// Writable copy of a mesh's arrays. Getters return the cached arrays (read from the mesh on
/// first use), setters replace them, and Update, called once a frame by DynamicMeshController,
/// writes back only what was set since the last Update. Vertices go first and triangles last, so
/// the mesh never holds indices past its vertex count.
/// </summary>
public class DynamicMesh
{
	private readonly Mesh mesh;
	private Vector3[] vertices, normals;
	private Vector2[] uv;
	private int[] triangles;
	private Color[] colors;
	private Color32[] colors32;
	private bool verticesDirty, normalsDirty, uvDirty, trianglesDirty, colorsDirty, colors32Dirty;

	/// <summary>
	/// Created only by DynamicMeshController (through reflection), one per mesh.
	/// </summary>
	private DynamicMesh(Mesh mesh)
	{
		this.mesh = mesh;
	}

	public Vector3[] Vertices
	{
		get { return vertices ?? (vertices = mesh.vertices); }
		set { vertices = value; verticesDirty = true; }
	}

	public Vector3[] Normals
	{
		get { return normals ?? (normals = mesh.normals); }
		set { normals = value; normalsDirty = true; }
	}

	public Vector2[] Uv
	{
		get { return uv ?? (uv = mesh.uv); }
		set { uv = value; uvDirty = true; }
	}

	public int[] Triangles
	{
		get { return triangles ?? (triangles = mesh.triangles); }
		set { triangles = value; trianglesDirty = true; }
	}

	/// <summary>
	/// Colors and Colors32 are two views of the same vertex colours: setting or writing back one
	/// drops the cached other, which is then read again from the mesh.
	/// </summary>
	public Color[] Colors
	{
		get { return colors ?? (colors = mesh.colors); }
		set { colors = value; colorsDirty = true; colors32 = null; colors32Dirty = false; }
	}

	public Color32[] Colors32
	{
		get { return colors32 ?? (colors32 = mesh.colors32); }
		set { colors32 = value; colors32Dirty = true; colors = null; colorsDirty = false; }
	}

	public int VertexCount
	{
		get { Vector3[] v = Vertices; return v == null ? 0 : v.Length; }
	}

	public void Update()
	{
		if (verticesDirty) { mesh.vertices = vertices; verticesDirty = false; }
		if (normalsDirty) { mesh.normals = normals; normalsDirty = false; }
		if (uvDirty) { mesh.uv = uv; uvDirty = false; }
		if (colorsDirty) { mesh.colors = colors; colorsDirty = false; colors32 = null; }
		if (colors32Dirty) { mesh.colors32 = colors32; colors32Dirty = false; colors = null; }
		if (trianglesDirty) { mesh.triangles = triangles; trianglesDirty = false; }
	}
}
