/*
 * Splits a Unity mesh's triangle index list into consecutive chunks of at most a fixed number of
 * indices, either as submeshes of the same mesh or as separate meshes. The private constructor
 * reads the source triangles and vertices, computes the chunk count and allocates empty output
 * meshes. The static entry points then run one of two paths. The separate-mesh path first builds
 * each shard's vertices and records a two-way VertexMapping between source and shard-local vertex
 * indices. Only then does it copy per-vertex attributes through that mapping, so the order of
 * these steps matters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MeshSplitter
{
    private Mesh sourceMesh;

    private int maxTrianglesPerShard;
    private int[] sourceTriangles;
    private Vector3[] sourceVertices;
    private VertexMapping vertexMapping;
    private MeshSplitter(Mesh source, int maxVerticesPerShard)
    {
        sourceMesh = source;
        // Rounds the limit down to a whole number of triangles, so a limit of 1000 gives 999
        // indices per shard.
        maxTrianglesPerShard = maxVerticesPerShard / 3 * 3;
        sourceTriangles = sourceMesh.triangles;
        sourceVertices = sourceMesh.vertices;
        CalculateShardsCount();
        Shards = new Mesh[ShardsCount];
        for(int i = 0; i < Shards.Length; ++i)
        {
            Shards[i] = new Mesh();
            Shards[i].MarkDynamic();
        }
    }

    /// This is my own path, not to split vertices into shards, but only triangles
    public static int SplitIntoSubmeshes(Mesh source, int maxVerticesPerShard)
    {
        // Changes the source mesh in place into one submesh per chunk and returns the chunk count.
        MeshSplitter splitter = new MeshSplitter(source, maxVerticesPerShard);
        splitter.DoSplitIntoSubmeshes();

        return splitter.ShardsCount;
    }

    public static Mesh[] SplitMesh(Mesh source, int maxVerticesPerShard)
    {
        // Builds new meshes; the source mesh's data is only read on this path.
        MeshSplitter splitter = new MeshSplitter(source, maxVerticesPerShard);
        splitter.DoSplit();
        return splitter.Shards;
    }

    public Mesh[] Shards
    {
        get; private set;
    }
    private int ShardsCount { get; set; }
    private int ShardsLeftOver
    {
        get; set;
    }

    private void CalculateShardsCount()
    {
        // Counts are in indices: 2100 indices at 999 per shard give 2 full shards and 102 left
        // over, so 3 shards.
        ShardsCount = sourceTriangles.Length / maxTrianglesPerShard;
        ShardsLeftOver = sourceTriangles.Length % maxTrianglesPerShard;
        if ((ShardsLeftOver) > 0) ShardsCount++;
    }

    public void DoSplitIntoSubmeshes()
    {
        SplitIntoSubmeshes();
    }

    private void SplitIntoSubmeshes()
    {
        // With a single chunk the mesh is left as it is.
        if (ShardsCount <= 1) return;

        // -- read

        int[][] newTriangles = new int[ShardsCount][];

        // fill
        for (int i = 0; i < ShardsCount; ++i)
        {
            // Only the last chunk can be shorter, holding the leftover indices.
            int triCount = ((i + 1) == ShardsCount) && (ShardsLeftOver > 0) ? ShardsLeftOver : maxTrianglesPerShard;
            newTriangles[i] = new int[triCount];
            Array.Copy(sourceTriangles, i * maxTrianglesPerShard, newTriangles[i], 0, triCount);
        }

        // assign

        sourceMesh.triangles = new int[0];
        // The old triangles are cleared and the submesh count is raised before SetTriangles, which
        // writes by submesh index.
        sourceMesh.subMeshCount = ShardsCount;

        for (int i = 0; i < ShardsCount; ++i)
            sourceMesh.SetTriangles(newTriangles[i], i);
    }

    public void DoSplit()
    {
        // We should split vertices first, then work with cutted off triangles
        SplitVertices();

        // Attribute copies come after SplitVertices because they read each shard's vertexCount and
        // the vertex mapping that SplitVertices builds.
        SplitVertexAttributes(sourceMesh.uv, SetShardUV);
        SplitVertexAttributes(sourceMesh.uv2, SetShardUV1);
        SplitVertexAttributes(sourceMesh.uv2, SetShardUV2);
        SplitVertexAttributes(sourceMesh.normals, SetShardNormals);
        SplitVertexAttributes(sourceMesh.tangents, SetShardTangents);
        SplitVertexAttributes(sourceMesh.colors, SetShardColors);
    }

    private void SplitVertices()
    {
        // One entry per source vertex, filled in as shards claim vertices.
        vertexMapping = new VertexMapping(sourceVertices.Length, ShardsCount);

        // collections
        int[][] allTriangles = new int[ShardsCount][];
        for (int i = 0; i < ShardsCount; i++)
        {
            // Same chunk sizing as in SplitIntoSubmeshes: full size for every chunk except a
            // shorter last one.
            allTriangles[i] = new int [(i + 1 < ShardsCount || ShardsLeftOver == 0) ? maxTrianglesPerShard : ShardsLeftOver];
            Array.Copy(sourceTriangles, i * maxTrianglesPerShard, allTriangles[i], 0, allTriangles[i].Length);
        }

        for (int i = 0; i < ShardsCount; i++)
        {
            int verticesCount = CalculateVerticesCountByTriangles(allTriangles[i]);
            Vector3[] vertices = new Vector3[verticesCount];
            // Copying must come before remapping, since RemapTriangles reads the mapping entries
            // that the copy records.
            CopyVerticesFromSourceToShard(ref vertices, i, allTriangles[i]);
            RemapTriangles(ref allTriangles[i], i);

            // Vertices are assigned before triangles so that the shard-local indices are in range
            // when the triangles are set.
            Shards[i].vertices = vertices;
            Shards[i].triangles = allTriangles[i];
        }
    }

    /// <summary>
    /// Returns the number of distinct indices; the per-index tallies are not used otherwise. For
    /// [0,1,2,2,1,3] the result is 4.
    /// </summary>
    private int CalculateVerticesCountByTriangles(int[] triangles)
    {
        Dictionary<int, int> dictionary = new Dictionary<int, int>();
        foreach (var item in triangles)
        {
            int val;
            if (dictionary.TryGetValue(item, out val)) dictionary[item] = val + 1;
            else dictionary.Add(item, 1);
        }
        return dictionary.Count;
    }

    private void CopyVerticesFromSourceToShard(ref Vector3[] shardVertices,  int shardIndex, int[] trianglesFromSource)
    {
        // Local indices are assigned in order of first appearance: triangles [5,7,9,9,7,2] map
        // 5→0, 7→1, 9→2 and 2→3, which fills shardVertices exactly to the distinct count.
        Dictionary<int, int> vertSourcToShardDcitnry = new Dictionary<int, int>();

        int shardVertexIndex = 0;
        for (int i = 0; i < trianglesFromSource.Length; i++)
        {
            int sourceVertInd = trianglesFromSource[i];
            if (!vertSourcToShardDcitnry.ContainsKey(sourceVertInd))
            {
                shardVertices[shardVertexIndex] = sourceVertices[sourceVertInd];
                vertexMapping.AddPositionInShard(sourceVertInd, shardIndex, shardVertexIndex);
                vertSourcToShardDcitnry.Add(sourceVertInd, shardVertexIndex);
                shardVertexIndex++;
            }
        }
    }

    private void RemapTriangles(ref int[] shardTriangles, int shardIndex)
    {
        for (int i = 0; i < shardTriangles.Length; i++)
        {
            // Overwrites each source index with its shard-local index in place.
            shardTriangles[i] = vertexMapping.GetPositionInShard(shardTriangles[i], shardIndex);
        }
    }

    private void SetShardUV(int shardIndex, Vector2[] data) { Shards[shardIndex].uv = data; }
    private void SetShardUV1(int shardIndex, Vector2[] data) { Shards[shardIndex].uv2 = data; }
    private void SetShardUV2(int shardIndex, Vector2[] data) { Shards[shardIndex].uv2 = data; }
    private void SetShardNormals(int shardIndex, Vector3[] data) { Shards[shardIndex].normals = data; }
    private void SetShardTangents(int shardIndex, Vector4[] data) { Shards[shardIndex].tangents = data; }
    private void SetShardColors(int shardIndex, Color[] data) { Shards[shardIndex].colors = data; }

    private void SplitVertexAttributes<TAttributeType>(TAttributeType[] sourceAttribute, AssignAttributeDelegate<TAttributeType> assignAttributeDelegate)
    {
        // Meshes that lack an attribute leave the shards without it.
        if (sourceAttribute == null || sourceAttribute.Length == 0)
            return;

        for (int shardIndex = 0; shardIndex < ShardsCount; shardIndex++)
        {
            TAttributeType[] shardAttributes = new TAttributeType[Shards[shardIndex].vertexCount];
            for(int i = 0; i < shardAttributes.Length; i++)
            {
                // Reverse lookup: the source vertex that became local vertex i of this shard.
                int posInSource = vertexMapping.GetPositionInSource(shardIndex, i);
                shardAttributes[i] = sourceAttribute[posInSource];
            }

            assignAttributeDelegate(shardIndex, shardAttributes);
        }
    }

    /// <summary>
    /// Per source vertex, the list of shards it was copied into, with its local index in each.
    /// </summary>
    class SharedVertexInfo
    {
        public class InclusionInfo
        {
            public int shardIndex;
            public int inclusionIndex;

            public InclusionInfo(int shardIndex, int inclusionIndex)
            {
                this.shardIndex = shardIndex;
                this.inclusionIndex = inclusionIndex;
            }
            public override bool Equals(object obj)
            {
                InclusionInfo objOther = obj as InclusionInfo;
                return (shardIndex == objOther.shardIndex) && (inclusionIndex == objOther.inclusionIndex);
            }
            public override int GetHashCode()
            {
                // Shard index goes in the upper bits and local index in the lower 16, so shard 2,
                // index 5 hashes to 131077.
                int hash = shardIndex << 16 | inclusionIndex;
                return hash;
            }
        }

        private List<InclusionInfo> shardsWithVertex = new List<InclusionInfo>();

        public void AddShard(InclusionInfo inclInfo)
        {
            // Only the first local index per shard is kept for a vertex.
            if(!IsInShard(inclInfo.shardIndex)) shardsWithVertex.Add(inclInfo);
        }

        public bool IsInShard(int shardIndex)
        {
            return GetPositionInShard(shardIndex) >= 0;
        }

        /// <summary>
        /// Linear scan over the shards holding this vertex; returns -1 when the shard does not
        /// contain it.
        /// </summary>
        public int GetPositionInShard(int shardIndex)
        {
            int result = -1;
            for (int i = 0; i < shardsWithVertex.Count && result < 0; i++)
            {
                if (shardsWithVertex[i].shardIndex == shardIndex)
                    result = shardsWithVertex[i].inclusionIndex;
            }

            return result;
        }
    }

    class VertexMapping
    {
        /// <summary>
        /// Source-to-shard direction, indexed by source vertex.
        /// </summary>
        private SharedVertexInfo[] sourceToShardsMapping;

        /// <summary>
        /// Shard-to-source direction, keyed by shard and local index, used when copying attributes.
        /// </summary>
        private Dictionary<SharedVertexInfo.InclusionInfo, int> shardsToSourceMapping;

        public VertexMapping(int sourceVerticesCount, int shardsCount)
        {
            sourceToShardsMapping = new SharedVertexInfo[sourceVerticesCount];
            for (int i = 0; i < sourceVerticesCount; i++)
            {
                sourceToShardsMapping[i] = new SharedVertexInfo();
            }

            shardsToSourceMapping = new Dictionary<SharedVertexInfo.InclusionInfo, int>();
        }

        public SharedVertexInfo this[int index]
        {
            get { return sourceToShardsMapping[index]; }
        }

        public void AddPositionInShard(int sourcePosition, int shardIndex, int vertexInShardIndex)
        {
            SharedVertexInfo.InclusionInfo inclInfo = new SharedVertexInfo.InclusionInfo(shardIndex, vertexInShardIndex);
            sourceToShardsMapping[sourcePosition].AddShard(inclInfo);
            // Dictionary.Add throws on a repeated key; each shard and local index pair is added
            // once because the copy loop advances the local index after every new vertex.
            shardsToSourceMapping.Add(inclInfo, sourcePosition);
        }

        public int GetPositionInShard(int sourcePosition, int shardIndex)
        {
            return sourceToShardsMapping[sourcePosition].GetPositionInShard(shardIndex);
        }

        public int GetPositionInSource(int shardIndex, int vertexInShardIndex)
        {
            SharedVertexInfo.InclusionInfo inclInfo = new SharedVertexInfo.InclusionInfo(shardIndex, vertexInShardIndex);
            int result = -1;
            shardsToSourceMapping.TryGetValue(inclInfo, out result);
            return result;
        }
    }
    /// <summary>
    /// Lets one generic copy routine write any attribute type into a shard.
    /// </summary>
    delegate void AssignAttributeDelegate<TAttributeType>(int shardIndex, TAttributeType[] attributesToAssign);
}
