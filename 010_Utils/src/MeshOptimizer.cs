/*
 * Merges mesh vertices that Clusterizer groups together. The constructor copies the mesh into a
 * MeshDataStorage and clusters its vertices once. The clusters array is indexed by vertex index,
 * and each entry's CenterIndex names the vertex that stands for that cluster. GetOptimizedMesh
 * keeps one vertex per center and rewrites the triangles to point at it. GetClusterizedVertices
 * only replaces each vertex with its center's position and keeps the vertex count.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class MeshOptimizer {

    private MeshDataStorage dataStorage;
    private Clusterizer.PointsCluster[] clusters;

    public MeshOptimizer(Mesh mesh) {
        dataStorage = new MeshDataStorage(mesh);
        clusters = Clusterizer.ClusterizePoints(dataStorage.GetVerticesCollection());
    }
  
    /// <summary>
    /// Starts from the identity list [0..n-1], maps each entry to its center and drops repeats,
    /// then looks up each triangle corner's center in that list. For centers [0,0,2,2] the list
    /// becomes [0,2], and a corner at vertex 3 maps to center 2 and so to new index 1. The result
    /// carries no UVs.
    /// </summary>
    public MeshDataStorage GetOptimizedMesh() {

        List<int> remappedVerticesIndices = new List<int>();
        for (int i = 0; i < dataStorage.GetVerticesCount(); ++i) {
            remappedVerticesIndices.Add(i);
        }

        List<int> trianglesList = new List<int>(dataStorage.GetTrianglesCollection());

        RemapVerticesToClusters(remappedVerticesIndices, true);
        RemapTrianglesToClusters(trianglesList, remappedVerticesIndices);

        //create new vertices
        var vertices = new Vector3[remappedVerticesIndices.Count];

        for (int i = 0; i < vertices.Length; ++i) {
            vertices[i] = dataStorage.GetVertexAt(remappedVerticesIndices[i]);
        }

        var newMesh = new MeshDataStorage(vertices, trianglesList);
        return newMesh;
    }

    public Vector3[] GetClusterizedVertices() {
        List<int> remappedVerticesIndices = new List<int>();
        for (int i = 0; i < dataStorage.GetVerticesCount(); ++i) {
            remappedVerticesIndices.Add(i);
        }

        RemapVerticesToClusters(remappedVerticesIndices, false);

        var vertices = new Vector3[remappedVerticesIndices.Count];

        for (int i = 0; i < vertices.Length; ++i) {
            vertices[i] = dataStorage.GetVertexAt(remappedVerticesIndices[i]);
        }

        return vertices;
    }

    /// <summary>
    /// FindIndex scans the kept-vertex list once per corner. A triangle whose corners share a
    /// center stays in the list with repeated indices.
    /// </summary>
    private void RemapTrianglesToClusters(List<int> trianglesList, List<int> remappedVerticesIndices) {
        for (int i = 0; i < trianglesList.Count; ++i) {

            int srcVertexIndex = clusters[trianglesList[i]].CenterIndex;
            int newIndex = remappedVerticesIndices.FindIndex(x => x == srcVertexIndex);
            trianglesList[i] = newIndex;

        }
    }

    private void RemapVerticesToClusters(List<int> verticesIndices, bool removeDuplicates) {
        for (int i = 0; i < verticesIndices.Count; ++i) {
            verticesIndices[i] = clusters[verticesIndices[i]].CenterIndex;
        }

        if (!removeDuplicates) {
            return;
        }

        // Walks backwards and removes an entry when an equal one appears earlier, so the first
        // occurrence of each center survives in its original order.
        for (int i = verticesIndices.Count - 1; i >= 0; --i) {

            int wasIncluded = 0;
            for (int j = i - 1; j >= 0; --j) {
                if (verticesIndices[i] == verticesIndices[j]) {
                    ++wasIncluded;
                    break;
                }
            }

            if (wasIncluded > 0) {
                verticesIndices.RemoveAt(i);
            }
        }
    }
}
