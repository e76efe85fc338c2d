/*
 * Builds and caches, for each navigation layer, a list of contour polylines and one bounding rect.
 * The class is a lazily created singleton. In play mode it reads precomputed binary files from an
 * archive. Outside play mode it derives the contours from the current NavMesh triangulation.
 * SaveToAssets writes the same layout that LoadLayerFromAssets reads back, and Deinit drops the
 * instance so the next Instance call builds it again.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class ContoursController
{
    /// <summary>
    /// Null until the first Instance access, and set back to null by Deinit.
    /// </summary>
    private static ContoursController self;

    private static string contoursPathPrefix = "Contours";
    private static string contoursFileNameExtension = ".contours";

    /// <summary>
    /// Keyed by the layer names in ApplicationSettings.NavigationLayersToProcess. Dictionary.Add
    /// throws if a name appears twice.
    /// </summary>
    Dictionary<string, List<List<Vector3>>> contoursByLayers;
    Dictionary<string, Rect> boundingRectsByLayers;

    public static ContoursController Instance
    {
        get
        {
            if (self == null)
            {
                self = new ContoursController();
            }
            return self;
        }
    }

    private ContoursController()
    {
        // In play mode the precomputed files are read. In the editor outside play mode the
        // contours are computed from the NavMesh.
        if (Application.isPlaying)
        {
            InitWithAssets(Application.loadedLevelName);
        }
        else
        {
            InitWithNavMesh();
        }
    }

    /// <summary>
    /// Lets a caller choose the source explicitly. Instance always uses the parameterless
    /// constructor.
    /// </summary>
    private ContoursController(bool forceLoad)
    {
        if (forceLoad)
        {
            InitWithAssets(Application.loadedLevelName);
        }
        else
        {
            InitWithNavMesh();
        }
    }

    public static void Deinit()
    {
        self = null;
    }

    public void Init()
    {
    }

    private void InitWithNavMesh()
    {
        this.contoursByLayers = new Dictionary<string, List<List<Vector3>>>();
        this.boundingRectsByLayers = new Dictionary<string, Rect>();

        foreach (string navigationLayerName in ApplicationSettings.NavigationLayersToProcess)
        {
            this.ProcessNavMeshLayer(navigationLayerName);
        }
    }

    private void ProcessNavMeshLayer(string layerName)
    {
        // The whole NavMesh is triangulated again for each layer, then filtered by that layer's
        // mask.
        NavMeshTriangulation triangulation = NavMesh.CalculateTriangulation();

        NavMeshOptimizer optimized = new NavMeshOptimizer(triangulation);

        int layerIndex = NavMeshUtils.LayerNameToLayer(layerName);

        int targetLayerMask = NavMeshUtils.LayerToLayersMask(layerIndex);

        MeshDataStorage storeMesh = optimized.GetOptimizedMesh(targetLayerMask);

        int[][] neighborhoodMatrix = GraphUtils.BuildNeighborhoodMatrix(storeMesh);

        // Zeroes every matrix entry greater than 1 before the contours are extracted.
        InfiltrateNeighborhoodMatrix(neighborhoodMatrix);

        List<List<Vector3>> contours = GraphUtils.ExtractContours(neighborhoodMatrix, storeMesh);

        GraphUtils.OptimizeContours(contours);

        CorrectContoursDirections(contours);

        Rect[] rects = GraphUtils.CalculateContoursRects(contours);

        // Picks the rect with the largest width*height, keeping the earlier one on a tie. For
        // example, 10x20 (area 200) beats 30x5 (area 150).
        int maximalAreaIndex = 0;
        float maximalArea = 0;

        for (int i = 0; i < rects.Length; i++)
        {
            if (rects[i].height * rects[i].width > maximalArea)
            {
                maximalArea = rects[i].height * rects[i].width;
                maximalAreaIndex = i;
            }
        }
        // Pads the chosen rect by 5 on every side, so (0,0,10,20) becomes (-5,-5,20,30).
        rects[maximalAreaIndex].x -= 5;
        rects[maximalAreaIndex].y -= 5;
        rects[maximalAreaIndex].width += 10;
        rects[maximalAreaIndex].height += 10;

        contoursByLayers.Add(layerName, contours);
        // Only the padded largest rect is kept for the layer. The other rects are discarded.
        boundingRectsByLayers.Add(layerName, rects[maximalAreaIndex]);
    }

    private void InitWithAssets(string baseFileName)
    {
        this.contoursByLayers = new Dictionary<string, List<List<Vector3>>>();
        this.boundingRectsByLayers = new Dictionary<string, Rect>();

        foreach (string navigationLayerName in ApplicationSettings.NavigationLayersToProcess)
        {
            this.LoadLayerFromAssets(baseFileName, navigationLayerName);
        }
    }

    private void LoadLayerFromAssets(string baseFileName, string layerName)
    {
        string assetPath = GetPathForLayerBeginningFromAssets(baseFileName, layerName);

        // If the data is missing, an error is logged and the layer gets no entries. Later getters
        // for that layer then throw KeyNotFoundException.
        byte[] data = ZipLib.ReadFileFromArchive(Application.dataPath, assetPath);
        if (data == null)
        {
            DebugExtension.LogError("Error !!! File " + assetPath + " Cannot Be read !!!");
            return;
        }

        // Layout: an int32 contour count. For each contour, an int32 point count followed by x, y,
        // z singles per point. Then four singles for the rect: x, y, width, height. This must
        // match SaveToAssets.
        Stream stream = new MemoryStream(data);
        BinaryReader reader = new BinaryReader(stream);

        int countOfContours = reader.ReadInt32();

        List<List<Vector3>> contours = new List<List<Vector3>>();

        Vector3 point = new Vector3();
        for (int i = 0; i < countOfContours; i++)
        {
            int countOfPoints = reader.ReadInt32();

            List<Vector3> contour = new List<Vector3>();

            for (int j = 0; j < countOfPoints; j++)
            {
                point = new Vector3();
                point.x = reader.ReadSingle();
                point.y = reader.ReadSingle();
                point.z = reader.ReadSingle();
                contour.Add(point);
            }

            contours.Add(contour);
        }

        // The contours are stored before the trailing rect is read, because the rect follows the
        // last point in the stream.
        contoursByLayers.Add(layerName, contours);

        Rect boundingRect = new Rect();
        // Unity's Rect.Set takes x, y, width, height in that order, which matches the left, top,
        // width, height that SaveToAssets writes.
        boundingRect.Set(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
        boundingRectsByLayers.Add(layerName, boundingRect);

        reader.Close();
    }

    /// <summary>
    /// Writes one file per cached layer under the streaming assets path, using the layout
    /// LoadLayerFromAssets expects.
    /// </summary>
    public void SaveToAssets(string baseFileName)
    {
        foreach (string layerName in contoursByLayers.Keys)
        {
            string assetPath = GetAssetPathForLayer(baseFileName, layerName);

            Stream stream = File.OpenWrite(assetPath);
            BinaryWriter writer = new BinaryWriter(stream);

            List<List<Vector3>> contours = contoursByLayers[layerName];
            writer.Write(contours.Count);

            for (int c = 0; c < contours.Count; c++)
            {
                writer.Write(contours[c].Count);

                for (int p = 0; p < contours[c].Count; p++)
                {
                    Vector3 point = contours[c][p];
                    writer.Write(point.x);
                    writer.Write(point.y);
                    writer.Write(point.z);
                }
            }

            Rect boundingRect = boundingRectsByLayers[layerName];
            writer.Write(boundingRect.left);
            writer.Write(boundingRect.top);
            writer.Write(boundingRect.width);
            writer.Write(boundingRect.height);

            writer.Close();
        }
    }

    /// <summary>
    /// Works only outside play mode. For each configured layer it deletes the contour file and its
    /// .meta companion, and any exception from either delete is ignored.
    /// </summary>
    public static void RemoveOldAssets(string baseFileName)
    {
        if (!Application.isPlaying)
            foreach (string layerName in ApplicationSettings.NavigationLayersToProcess)
            {
                string assetPath = GetAssetPathForLayer(baseFileName, layerName);

                try
                {
                    File.Delete(assetPath);
                }
                catch (Exception)
                {
                }
                try
                {
                    // Remove .meta files as well.
                    File.Delete(assetPath + ".meta");
                }
                catch (Exception)
                {
                }
            }
    }

    public List<List<Vector3>> GetContoursForNavigationLayer(string layerName)
    {
        return contoursByLayers[layerName];
    }

    /// <summary>
    /// If the GameWorld has LevelOptions with a Unity terrain, the terrain footprint on the XZ
    /// plane is returned. For example, a terrain at (100,0,50) with size (500,60,400) gives
    /// Rect(100,50,500,400). Otherwise the stored rect is returned.
    /// </summary>
    public Rect GetBoundingRectForNavigationLayer(string layerName)
    {
        // Required for editor tool to work correctly
        if (GameWorld.GetInstance() == null)
        {
            return boundingRectsByLayers[layerName];
        }

        LevelOptions levelOptions = GameWorld.GetInstance().GetComponent<LevelOptions>();
        if (levelOptions != null && levelOptions.unityTerrain != null)
        {
            Vector3 terrainSize = levelOptions.unityTerrain.terrainData.size;
            Vector3 terrainPosition = levelOptions.unityTerrain.transform.position;
            return new Rect(terrainPosition.x, terrainPosition.z, terrainSize.x, terrainSize.z); ;
        }
        else
        {
            return boundingRectsByLayers[layerName];
        }
    }

    /// <summary>
    /// Always returns the stored NavMesh rect and ignores any terrain.
    /// </summary>
    public Rect GetRealBoundingRectForNavigationLayer(string layerName)
    {
        return boundingRectsByLayers[layerName];
    }

    /// <summary>
    /// For example, base "Level1.unity" and layer "Walkable" give
    /// Contours/Level1_Walkable.contours, placed inside Application.streamingAssetsPath.
    /// </summary>
    private static string GetAssetPathForLayer(string baseFileName, string layerName)
    {
        baseFileName = Path.GetFileNameWithoutExtension(baseFileName) + "_" + layerName + contoursFileNameExtension;
        var path = Path.Combine(contoursPathPrefix, baseFileName);
		var editorPath = Application.streamingAssetsPath;

        path = Path.Combine(editorPath, path);
        return path;
    }

    /// <summary>
    /// Returns the archive-relative form "assets/Contours/&lt;base&gt;_&lt;layer&gt;.contours" that
    /// LoadLayerFromAssets passes to ZipLib.
    /// </summary>
    private static string GetPathForLayerBeginningFromAssets(string baseFileName, string layerName)
    {
        baseFileName = Path.GetFileNameWithoutExtension(baseFileName) + "_" + layerName + contoursFileNameExtension;
        var path = Path.Combine(contoursPathPrefix, baseFileName);
        return "assets/" + path;
    }

    /// <summary>
    /// Edits the matrix in place. Entries of 1 or less are left as they are.
    /// </summary>
    private void InfiltrateNeighborhoodMatrix(int[][] matrix)
    {
        for (int i = 0; i < matrix.Length; i++)
        {
            for (int j = 0; j < matrix[i].Length; j++)
            {
                if (matrix[i][j] > 1)
                {
                    matrix[i][j] = 0;
                }
            }
        }
    }

    /// <summary>
    /// Contours at even nesting depth get true and those at odd depth get false, so neighbouring
    /// depths get opposite winding flags.
    /// </summary>
    private void CorrectContoursDirections(List<List<Vector3>> contours)
    {
        List<int> contoursNesting = GraphUtils.CalculateContoursNesting(contours);

        for (int i = 0; i < contours.Count; i++)
        {
            GraphUtils.RedirectContourClockwise(contours[i], contoursNesting[i] % 2 == 0);
        }
    }
}
