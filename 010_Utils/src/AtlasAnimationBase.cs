/*
 * Animates a mesh through the frames of a texture atlas by rewriting its UVs. Init reads the UVs
 * from the chosen channel and remaps them into the pixel area set by areaX/areaY and
 * frameWidth/frameHeight. It then measures the size of one frame, builds the timeline of frame
 * indices and shows the first entry. Subclasses pick a timeline position and pass it to
 * IterateByFrames, which turns the entry into a row and column, and UpdateMesh shifts every UV by
 * that many whole frames. Init must run before IterateByFrames because it fills initialUV,
 * frameSize and timeLineArray; Start calls it, and a guard makes it run only once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class AtlasAnimationBase : MonoBehaviour
{
    /// <summary>
    /// Number of frame columns in the area. It is also the divisor for the row count and for
    /// row-major stepping, so it must not be zero.
    /// </summary>
    public int columnsInArea = 1;
    public bool iterateRowsFirst = true;
    public string textureNameInShader = string.Empty;

    public int areaX;
    public int areaY;

    public int uvChannel;

    public int frameWidth = 1;
    public int frameHeight = 1;
    public int framesInAnimation = 1;
    /// <summary>
    /// Optional frame-index sequence as text. When it is null or empty, the timeline plays every
    /// frame in order.
    /// </summary>
    public string timeLine;
    protected bool IsInitialized { get; private set; }

    protected Mesh controlledMesh;
    protected Vector2[] initialUV;
    protected Vector2[] newUV;

    /// <summary>
    /// Size of one frame in UV units, measured from the remapped UVs in Init.
    /// </summary>
    protected Vector2 frameSize;
    protected Vector2 incrementBuffer = new Vector2();
    protected int currentRow;
    protected int currentColumn;
    protected int rowsInArea;

    protected byte[] timeLineArray;

    protected float playbackStartTime;

    public virtual float Length
    {
        get
        {
            return 0.0f;
        }
    }

    public virtual void Init()
    {
        if (!IsInitialized)
        {
            IsInitialized = true;
            // Ceiling division: 10 frames in 4 columns give 2 rows, plus 1 for the remainder, so
            // 3.
            rowsInArea = framesInAnimation / columnsInArea;
            if (framesInAnimation % columnsInArea > 0)
            {
                rowsInArea += 1;
            }

            MeshFilter meshFilter = GetComponent<MeshFilter>();
            controlledMesh = meshFilter.mesh;
            controlledMesh.MarkDynamic();

            // Order matters: UVs must be read before they are remapped, and the bounds are
            // measured after remapping so frameSize is one atlas frame rather than the mesh's
            // original UV extent.
            RetrieveInitialUV();
            PrepareInitialUV();

            Vector2 framePos;
            CalculateFrameBounds(out framePos, out frameSize);

            currentRow = currentColumn = 0;

            // -1 means not playing, as IsPlaying reads it.
            playbackStartTime = -1.0f;

            PrepareTimeLine();
            // Shows the first timeline entry right away.
            IterateByFrames(0);
        }
    }

    protected virtual void Start()
    {
        Init();
    }

    protected void RetrieveInitialUV()
    {
        // Falls back to lower channels when the requested one is empty: uvChannel 1 with an empty
        // uv2 tries uv next. A negative channel skips the loop and reaches the exception below; a
        // channel above 2 throws at once.
        int uvChannelIndex = uvChannel;
        while (uvChannelIndex >= 0)
        {
            switch (uvChannelIndex)
            {
                case 0:
                    initialUV = controlledMesh.uv;
                    break;
                case 1:
                    initialUV = controlledMesh.uv2;
                    break;
                case 2:
                    initialUV = controlledMesh.uv2;
                    break;
                default:
                    throw new Exception("Wrong uv channel number");
            }
            if (initialUV == null || initialUV.Length == 0)
            {
                uvChannelIndex = uvChannelIndex - 1;
            }
            else
            {
                break;
            }
        }

        if (initialUV == null || initialUV.Length == 0)
        {
            throw new Exception("Unable to find uv channel (" + uvChannel + " or less) in mesh");
        }

        newUV = new Vector2[initialUV.Length];
        for (int i = 0; i < newUV.Length; ++i)
        {
            newUV[i] = new Vector2();
        }
    }

    protected void CalculateFrameBounds(out Vector2 framePos, out Vector2 frameSize)
    {
        // Both start from the first vertex, so at least one vertex is needed. framePos becomes the
        // minimum corner, and frameSize holds the maximum until the final subtraction turns it
        // into width and height. For example, UVs spanning (0.2,0.1) to (0.6,0.5) give framePos
        // (0.2,0.1) and size (0.4,0.4).
        framePos = initialUV[0];
        frameSize = initialUV[0];
        for (int i = 0; i < initialUV.Length; ++i)
        {
            Vector2 tmp = initialUV[i];

            if (tmp.x < framePos.x)
            {
                framePos.x = tmp.x;
            }
            if (tmp.y < framePos.y)
            {
                framePos.y = tmp.y;
            }
            
            if (tmp.x > frameSize.x)
            {
                frameSize.x = tmp.x;
            }
            if (tmp.y > frameSize.y)
            {
                frameSize.y = tmp.y;
            }
        }

        frameSize -= framePos;
    }

    protected void PrepareInitialUV()
    {
        MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
        Texture texture;
        if (textureNameInShader.Length > 0)
        {
            texture = meshRenderer.sharedMaterial.GetTexture(textureNameInShader);
        }
        else
        {
            texture = meshRenderer.sharedMaterial.mainTexture;
        }

        if (texture != null)
        {

            // Converts the pixel rectangle to UV units: areaX 128 on a 512-wide texture gives
            // 0.25, and frameWidth 64 gives 0.125.
            Vector2 areaPos = new Vector2((float)areaX / (float)texture.width, (float)areaY / (float)texture.height);
            Vector2 areaSize = new Vector2((float)frameWidth / (float)texture.width, (float)frameHeight / (float)texture.height);

            Vector2 framePos;
            Vector2 frameSize;

            CalculateFrameBounds(out framePos, out frameSize);

            for (int i = 0; i < initialUV.Length; ++i)
            {
                Vector2 tmp = initialUV[i];

                // Normalizes each vertex to 0..1 within the mesh's UV bounds, then scales and
                // offsets it into the first frame of the area. A zero-width or zero-height bound
                // divides by zero here.
                tmp.x = ((tmp.x - framePos.x) / frameSize.x) * areaSize.x + areaPos.x;
                tmp.y = ((tmp.y - framePos.y) / frameSize.y) * areaSize.y + areaPos.y;

                initialUV[i] = tmp;
            }
        }
        else
        {
            // Without a texture the UVs keep their original values.
            DebugExtension.LogError("renderer.sharedMaterial.mainTexture == null (material <" + meshRenderer.sharedMaterial.name + ">)");
        }
    }

    protected virtual void Update()
    {

    }

    protected virtual void IterateByFrames(int framesPassedSincePlay)
    {
        // A negative position leaves the current frame shown.
        if (framesPassedSincePlay < 0)
        {
            return;
        }

        if (iterateRowsFirst)
        {
            IterateRows(framesPassedSincePlay);
        }
        else
        {
            IterateColumns(framesPassedSincePlay);
        }
    }

    protected void IterateRows(int framesPassedSincePlay)
    {
        // Wraps positions past the end: with 8 entries, position 10 shows entry 2. An empty
        // timeline fails in the modulo.
        int framesAfterLoop = framesPassedSincePlay;
        if (framesAfterLoop >= timeLineArray.Length)
        {
            framesAfterLoop = framesAfterLoop % timeLineArray.Length;
        }
        int stepIndex = timeLineArray[framesAfterLoop];
        
        // Row-major: step 6 with 4 columns gives row 1, column 2.
        currentRow = stepIndex / columnsInArea;
        currentColumn = stepIndex % columnsInArea;
        UpdateMesh();
    }

    protected void IterateColumns(int framesPassedSincePlay)
    {
        int framesAfterLoop = framesPassedSincePlay;
        if (framesAfterLoop >= timeLineArray.Length)
        {
            framesAfterLoop = framesAfterLoop % timeLineArray.Length;
        }
        int stepIndex = timeLineArray[framesAfterLoop];

        // Column-major: step 6 with 3 rows gives column 2, row 0.
        currentColumn = stepIndex / rowsInArea;
        currentRow = stepIndex % rowsInArea;
        UpdateMesh();
    }

    protected void UpdateMesh()
    {
        // Offset in whole frames from the first frame.
        incrementBuffer.x = frameSize.x * currentColumn;
        incrementBuffer.y = frameSize.y * currentRow;

        // Sentinels just outside 0..1, so any real v value replaces them.
        float min = 1.1f;
        float max = -1.1f;
        for (int i = 0; i < initialUV.Length; ++i)
        {
            newUV[i].x = initialUV[i].x + incrementBuffer.x;
            // v is mirrored, so rows advance downward from the top of the texture.
            newUV[i].y = 1.0f - (initialUV[i].y + incrementBuffer.y);

            if (newUV[i].y < min)
            {
                min = newUV[i].y;
            }
            if (newUV[i].y > max)
            {
                max = newUV[i].y;
            }
        }

        for (int i = 0; i < initialUV.Length; ++i)
        {
            // Vertices at the lowest v get the highest value and every other vertex gets the
            // lowest. For a quad whose vertices lie on two v values, this swaps the top and bottom
            // edges.
            if (newUV[i].y == min)
            {
                newUV[i].y = max;
            }
            else
            {
                newUV[i].y = min;
            }
        }

        SetUVToMesh(newUV);
    }

    protected void SetUVToMesh(Vector2[] newUV)
    {
        // Writes to the configured channel number; any other number writes nothing.
        switch (uvChannel)
        {
            case 0:
                controlledMesh.uv = newUV;
                break;
            case 1:
                controlledMesh.uv2 = newUV;
                break;
            case 2:
                controlledMesh.uv2 = newUV;
                break;
        }
    }

    protected void PrepareTimeLine()
    {
        if (timeLine == null || timeLine.Length == 0)
        {
            PrepareDefaultTimeLine();
        }
        else
        {
            PrepareTimeLineFromString(timeLine);
        }
    }

    protected void PrepareDefaultTimeLine()
    {
        // Indices are stored as bytes, so indices up to 255, that is 256 frames, pass this check.
        if (framesInAnimation - 1 > byte.MaxValue)
        {
            throw new Exception("AtlasAnimation is unable to contain more than 255 different frames");
        }

        timeLineArray = new byte[framesInAnimation];
        for (int i = 0; i < timeLineArray.Length; ++i)
        {
            // Default timeline: 0, 1, ..., framesInAnimation - 1.
            timeLineArray[i] = (byte)i;
        }
    }

    protected void PrepareTimeLineFromString(string timeLineString)
    {
        // Passes 0 and framesInAnimation - 1 as the bounds. A value above 255 would wrap in the
        // byte cast below.
        List<int> numbers = NumberSequenceParser.Parse(timeLineString, 0, framesInAnimation - 1);
        timeLineArray = new byte[numbers.Count];
        for (int i = 0; i < numbers.Count; ++i)
        {
            timeLineArray[i] = (byte)numbers[i];
        }
    }

    public bool IsPlaying()
    {
        // Init sets playbackStartTime to -1, so this stays false until a non-negative start time
        // is assigned.
        return playbackStartTime >= 0.0f;
    }
}
