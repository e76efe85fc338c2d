/*
 * Builds a simplified, flattened copy of the navigation mesh for a layer mask. The constructor
 * stores the triangulation and groups its vertices with Clusterizer. GetOptimizedMesh keeps only
 * triangles whose layer is in the mask and replaces every vertex by its cluster's centre vertex.
 * It then re-indexes the triangles into a compact vertex array and sets every vertex's y to 0.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class NavMeshOptimizer
{
    private MeshDataStorage dataStorage;
    private int[] layers;
    private Clusterizer.PointsCluster[] clusters;

    public NavMeshOptimizer(NavMeshTriangulation triangulation)
    {
        Vector3[] vertices = triangulation.vertices;
        dataStorage = new MeshDataStorage(vertices, triangulation.indices);
        layers = triangulation.layers;

        clusters = Clusterizer.ClusterizePoints(vertices);
    }

    public MeshDataStorage GetOptimizedMesh(int layersMask)
    {
        List<int> trianglesList = QueryTriangles(layersMask);

        int[] verticesIndexesDict = QueryVertices(trianglesList);

        // Must run before RemapTrianglesToClusters, which looks up cluster centre indices in this
        // remapped array. Two vertices sharing a cluster leave duplicate entries, and IndexOf
        // picks the first.
        RemapVerticesToClusters(verticesIndexesDict);        

        RemapTrianglesToClusters(trianglesList, verticesIndexesDict);

        Vector3[] newVertices = new Vector3[verticesIndexesDict.Length];

        for(int i = 0; i < newVertices.Length; i++)
        {
            newVertices[i] = dataStorage.GetVertexAt(verticesIndexesDict[i]);
            // Heights are dropped so the result lies in the y = 0 plane.
            newVertices[i].y = 0;
        }

        var result = new MeshDataStorage(newVertices, trianglesList);

        return result;
    }

    private List<int> QueryTriangles(int layersMask)
    {
        List<int> trianglesList = new List<int>();

        // layers holds one entry per triangle, so i is a triangle index.
        for(int i = 0; i < this.layers.Length; i++)
        {
            if(NavMeshUtils.CheckLayer(this.layers[i], layersMask))
            {
                int[] vertices = new int[3];

                dataStorage.GetTriangleAt(i,out vertices[0], out vertices[1], out vertices[2]);

                trianglesList.AddRange(vertices);
            }
        }

        return trianglesList;
    }

    private int[] QueryVertices(List<int> trianglesList)
    {
        HashSet<int> verticesQuery = new HashSet<int>();
        foreach (var vertexIndex in trianglesList)
        {
            verticesQuery.Add(vertexIndex);
        }

        // The order follows HashSet enumeration, so vertex order in the result does not follow the
        // source order.
        int[] verticesIndexesDict = new int[verticesQuery.Count];
        verticesQuery.CopyTo(verticesIndexesDict);
        return verticesIndexesDict;
    }

    private void RemapTrianglesToClusters(List<int> trianglesList, int[] remappedverticesIndices)
    {
        for (int i = 0; i < trianglesList.Count; i++)
        {
            int oldVertexIndex = trianglesList[i];
            int newVertexIndex = this.clusters[oldVertexIndex].CenterIndex;
            // This is a linear search per index, so the cost grows with triangle indices times
            // kept vertices. Example: vertices 5 and 7 in one cluster centred on 5 give [5, 5],
            // and a corner at 7 maps to position 0.
            int indexInDict = System.Array.IndexOf(remappedverticesIndices, newVertexIndex);

            trianglesList[i] = indexInDict;
        }
    }

    private void RemapVerticesToClusters(int[] verticesIndices)
    {
        for (int i = 0; i < verticesIndices.Length; i++)
        {
            verticesIndices[i] = clusters[verticesIndices[i]].CenterIndex;
        }
    }
}
