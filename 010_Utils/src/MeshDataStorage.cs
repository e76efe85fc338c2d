/*
 * Holds editable mesh data as three lists (vertex positions, triangle indices and UV coordinates)
 * and copies it to and from a Unity Mesh. Triangles are stored flat, three vertex indices per
 * triangle, so triangle n occupies positions 3n to 3n+2. The Set methods copy the incoming
 * sequence into a fresh list, while the Get...Collection methods return the live lists, so edits
 * made through them change this storage. ExportToMesh writes everything back into a Unity Mesh.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeshDataStorage {
    private List<Vector3> vertices;
    private List<int> triangles;
    private List<Vector2> uvs;

    public MeshDataStorage() {
        vertices = new List<Vector3>();
        triangles = new List<int>();
        uvs = new List<Vector2>();
    }

    /// <summary>
    /// UVs start empty here, so ExportToMesh leaves a target mesh's uv untouched for data built
    /// this way until UVs are added.
    /// </summary>
    public MeshDataStorage(IEnumerable<Vector3> vertices, IEnumerable<int> triangles) {
        uvs = new List<Vector2>();
        SetVertices(vertices);
        SetTriangles(triangles);
    }

    public MeshDataStorage(Mesh source) {
        SetVertices(source.vertices);
        SetTriangles(source.triangles);
        SetUVs(source.uv);
    }

    /// <summary>
    /// Returns the stored list itself, not a copy; MeshOptimizer hands it straight to the
    /// clusterizer.
    /// </summary>
    public ICollection<Vector3> GetVerticesCollection() {
        return this.vertices;
    }

    public void SetVertices(IEnumerable<Vector3> vertices) {
        this.vertices = new List<Vector3>(vertices);
    }

    public void SetVertexAt(int index, Vector3 vertex) {
        this.vertices[index] = vertex;
    }

    public void AddVertex(Vector3 vertex) {
        this.vertices.Add(vertex);
    }

    public void InsertVertex(int index, Vector3 vertex) {
        this.vertices.Insert(index, vertex);
    }

    public void RemoveVertexAt(int index) {
        this.vertices.RemoveAt(index);
    }

    public void RemoveAllVertices() {
        this.vertices.Clear();
    }

    public int GetVerticesCount() {
        return this.vertices.Count;
    }

    public Vector3 GetVertexAt(int index) {
        return vertices[index];
    }

    public ICollection<int> GetTrianglesCollection() {
        return triangles;
    }

    public void SetTriangles(IEnumerable<int> triangles) {
        this.triangles = new List<int>(triangles);
    }

    public void AddTriangle(int vertexIndex1, int vertexIndex2, int vertexIndex3) {
        triangles.Add(vertexIndex1);
        triangles.Add(vertexIndex2);
        triangles.Add(vertexIndex3);
    }

    /// <summary>
    /// This inserts one triangle's three indices into the triangle list. Here index is a position
    /// in the flat list, not a triangle number, and the values land at index, index+1 and index+2.
    /// </summary>
    public void InsertVertex(int index, int vertexIndex1, int vertexIndex2, int vertexIndex3) {

        triangles.Insert(index, vertexIndex1);
        triangles.Insert(index + 1, vertexIndex2);
        triangles.Insert(index + 2, vertexIndex3);
    }

    /// <summary>
    /// Here index is a triangle number. Each RemoveAt shifts later entries down, so removing at
    /// 3*index three times drops that triangle's three indices; for index 2 that is positions 6, 7
    /// and 8.
    /// </summary>
    public void RemoveTriangleAt(int index) {

        triangles.RemoveAt(3 * index);
        triangles.RemoveAt(3 * index);
        triangles.RemoveAt(3 * index);
    }

    public void RemoveAllTriangles() {

        triangles.Clear();
    }

    /// <summary>
    /// Integer division, so if the list length is not a multiple of three, the trailing one or two
    /// indices are not counted.
    /// </summary>
    public int GetTrianglesCount() {
        return (triangles.Count / 3);
    }

    public void GetTriangleAt(int index, out int vertexIndex1, out int vertexIndex2, out int vertexIndex3) {
        vertexIndex1 = triangles[3 * index];
        vertexIndex2 = triangles[3 * index + 1];
        vertexIndex3 = triangles[3 * index + 2];
    }

    public ICollection<Vector2> GetUVsCollection() {
        return uvs;
    }

    public void SetUVs(IEnumerable<Vector2> uvs) {
        this.uvs = new List<Vector2>(uvs);
    }

    public void SetUVAt(int index, Vector2 uv) {
        this.uvs[index] = uv;
    }

    public void AddUV(Vector2 uv) {
        this.uvs.Add(uv);
    }

    public void InsertUV(int index, Vector2 uv) {
        this.uvs.Insert(index, uv);
    }

    public void RemoveUVAt(int index) {
        this.uvs.RemoveAt(index);
    }

    public void RemoveAllUVs() {
        this.uvs.Clear();
    }

    public int GetUVsCount() {
        return this.uvs.Count;
    }

    public Vector2 GetUVAt(int index) {
        return uvs[index];
    }

    /// <summary>
    /// Copies each list into a new array and assigns it. Vertices are assigned before triangles
    /// because Unity checks triangle indices against the mesh's current vertex count.
    /// </summary>
    public void ExportToMesh(Mesh target) {
        Vector3[] verticeArray = new Vector3[vertices.Count];
        vertices.CopyTo(verticeArray);
        target.vertices = verticeArray;

        int[] trianglesArray = new int[triangles.Count];
        triangles.CopyTo(trianglesArray);
        target.triangles = trianglesArray;

        // UVs are assigned only when some exist, so an empty list leaves the target's uv as it
        // was.
        if (uvs != null && uvs.Count > 0) {
            Vector2[] uvArray = new Vector2[uvs.Count];
            uvs.CopyTo(uvArray);
            target.uv = uvArray;
        }
    }

    /// <summary>
    /// Creates a new Mesh and fills it through the overload above.
    /// </summary>
    public void ExportToMesh(out Mesh target) {
        target = new Mesh();
        ExportToMesh(target);
    }
}
