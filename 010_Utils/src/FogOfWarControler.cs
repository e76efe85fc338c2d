/*
 * Draws a fog-of-war overlay as a grid mesh over the extended terrain bounds and hides enemy
 * objects that stand under it. Each vertex alpha is either maxOpacity (fogged) or 0 (revealed).
 * Init builds the grid, fills the static geometry fields and both color arrays, and places an
 * orthographic camera above the map. Callers reveal areas by passing units to UpdateFogColors.
 * Each fixed step CallPreFixedUpdate clears the visibility cache, then CallFixedUpdate blurs the
 * raw alpha into the displayed colors and shows or hides enemies using the raw array. All of this
 * state is static, so every instance shares it and Init must run first.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;

/// <summary>
/// Контроллер тумана войны.
/// </summary>
[RequireComponent(typeof (MeshFilter))]
[RequireComponent(typeof (MeshRenderer))]
public class FogOfWarControler : MonoBehaviour
{
    // Смещение камеры от силуэта к карте, дабы обеспечить авторендер.
    private const int FOW_CAMERA_SHIFT = 10;

    // Параметры силуэта.
    public Vector2 fowDimensions;
    /// <summary>
    /// Extra height of the camera above the top of the bounds. The far clip plane in Init grows by
    /// the same amount, so the mesh plane at the bottom of the bounds stays in view.
    /// </summary>
    public float fowHeight = 100;
    /// <summary>
    /// Alpha given to fogged vertices. IsPointUnderFog tests for exactly this value, so it must not
    /// change between building the color arrays and querying them.
    /// </summary>
    public byte maximalOpacity = 32;
    /// <summary>
    /// Blur radius in vertices. With 1 each displayed alpha averages a 3x3 window; with 2 it
    /// averages a 5x5 window.
    /// </summary>
    public byte blurAperture = 1;
    public Camera fowCamera;
    private Mesh fowMesh;

    // Кэш видимости объектов для каждого массива цветов силуэта.
    private static Dictionary<Color32[], Dictionary<ObvoNexGameObject, bool>> unitsVisibilityCache;

    /// <summary>
    /// Инициализация.
    /// </summary>
    public void Init()
    {
        // Расширенный габаритный контейнер карты.
        Bounds worldBounds = BattleControllers.GetTerrainController().GetExtendedTerrainBounds();

        // The static methods read these copies, so a later Init on any instance overwrites them
        // for all instances.
        _maxOpacity = maximalOpacity;
        _blurAperture = blurAperture;

        CreateMesh(worldBounds);

        MeshFilter meshFilter = GetComponent<MeshFilter>();
        meshFilter.sharedMesh = fowMesh;

        Vector3 pos;
        pos = new Vector3();
        pos.x = worldBounds.center.x;
        // Example: bounds centered at y 0 with extents 20, height 100 and shift 10 put the camera
        // at y 130. The far plane of 40+100+10+1 = 151 then reaches y -21, one unit below the mesh
        // plane at y -20.
        pos.y = worldBounds.center.y + worldBounds.extents.y + fowHeight + FOW_CAMERA_SHIFT;
        pos.z = worldBounds.center.z;
        fowCamera.transform.position = pos;

        fowCamera.farClipPlane = worldBounds.size.y + fowHeight + FOW_CAMERA_SHIFT + 1;
        // An orthographic size of half the Z width and an aspect of X/Z frame the whole map. For a
        // 200 by 100 map the size is 50 and the aspect 2, so the camera covers 200 by 100.
        fowCamera.orthographicSize = _realWidthZ / 2;
        fowCamera.aspect = _realWidthX / _realWidthZ;

        // Each Init starts an empty cache. ClearCache and the cache lookups need it to be
        // non-null.
        unitsVisibilityCache = new Dictionary<Color32[], Dictionary<ObvoNexGameObject, bool>>();
    }

    /// <summary>
    /// Drops the shared arrays and cache. The static color and cache methods cannot be used again
    /// until another Init.
    /// </summary>
    private void OnDestroy()
    {
        _meshColors = null;
        _meshColorsBlurred = null;
        unitsVisibilityCache = null;
    } 

    public void CallPreFixedUpdate()
    {
        // Cached visibility is valid for one step only. Clearing it here makes the IsUnitUnderFog
        // calls in the following CallFixedUpdate read the current colors.
        ClearCache();
    }

    /// <summary>
    /// Освежение состояния.
    /// </summary>
    public void CallFixedUpdate()
    {
        if (!BattleControllers.IsInited()) return;

        // The raw array is only read here. Revealed vertices stay at alpha 0 in it, because no
        // shown code raises alpha again. The blurred copy only softens edges for display.
        BlurColorsArrayAllocated(_meshColors, _meshColorsBlurred, _blurAperture);

        fowMesh.colors32 = _meshColorsBlurred;

        // Runs after the blur but tests the raw array, so unit visibility depends on exact grid
        // values, not on the smoothed edges.
        ConcealUnits();
    }

    /// <summary>
    /// Создаёт сетку силуэта.
    /// </summary>
    private void CreateMesh(Bounds worldBounds)
    {
        fowMesh = new Mesh();
        fowMesh.MarkDynamic();

        _verticesX = (int)fowDimensions.x;
        _verticesZ = (int)fowDimensions.y;
        _verticesCount = _verticesX * _verticesZ;

        _realMapX = worldBounds.min.x;
        _realMapZ = worldBounds.min.z;

        _realWidthX = worldBounds.size.x;
        _realWidthZ = worldBounds.size.z;

        // The cell width divides by vertex count minus one, so the last vertex falls on the far
        // edge. With 3 vertices across 100 units the width is 50, giving vertices at min, min+50
        // and min+100.
        _cellWidthX = _realWidthX / (_verticesX - 1);
        _cellWidthZ = _realWidthZ / (_verticesZ - 1);

        float horizontalPlaneY = worldBounds.min.y;

        Vector3[] vertices = new Vector3[_verticesCount];

        for (int i = 0; i < _verticesX; ++i)
        {
            for (int j = 0; j < _verticesZ; ++j)
            {
                // Vertices are stored column by column: index = i * _verticesZ + j, with i along X
                // and j along Z. Every other method indexes the color arrays the same way.
                vertices[i * _verticesZ + j] = new Vector3(_realMapX + i * _cellWidthX, horizontalPlaneY, _realMapZ + j * _cellWidthZ);
            }
        }

        fowMesh.vertices = vertices;

        Vector2[] uvs = new Vector2[_verticesCount];

        for (int i = 0; i < _verticesX; ++i)
        {
            // UVs alternate between 0 and 1 by vertex parity, so each cell maps to the whole
            // texture and neighbouring cells get mirrored copies.
            float x = i % 2;
            for (int j = 0; j < _verticesZ; ++j)
            {
                float z = j % 2;
                uvs[i * _verticesZ + j] = new Vector2(x, z);
            }
        }
        fowMesh.uv = uvs;

        // Each cell gets two triangles of three indices. A 3x3 grid has 4 cells, 8 triangles and
        // 24 indices.
        int[] indices = new int[(_verticesX - 1) * 2 * (_verticesZ - 1) * 3];
        int n = 0;

        for (int i = 0; i < _verticesX - 1; ++i)
        {
            for (int j = 0; j < _verticesZ - 1; ++j)
            {
                // The first triangle uses corners (i,j), (i,j+1) and (i+1,j). The second uses
                // (i+1,j), (i,j+1) and (i+1,j+1), so the two share the cell diagonal.
                indices[3 * n] = i * _verticesZ + j;
                indices[3 * n + 1] = i * _verticesZ + j + 1;
                indices[3 * n + 2] = (i + 1) * _verticesZ + j;
                ++n;

                indices[3 * n] = (i + 1) * _verticesZ + j;
                indices[3 * n + 1] = i * _verticesZ + j + 1;
                indices[3 * n + 2] = (i + 1) * _verticesZ + j + 1;
                ++n;
            }
        }

        fowMesh.triangles = indices;

        // Both arrays start fully fogged. The raw one is changed by reveals, and the blurred one
        // is rewritten each step.
        _meshColors = CreateColorsArray();
        _meshColorsBlurred = CreateColorsArray();

        if (_meshColors == null)
            throw new NullReferenceException("FogOfWar::CreateMesh _meshColors are null");
        fowMesh.colors32 = _meshColors;
    }

    /// <summary>
    /// Обновляет состояние силуэта, открывая на нём участки игроку.
    /// </summary>
    /// <param name="fowColors">Цвета точек сетки силуэта.</param>
    /// <param name="units">Юниты игрока.</param>
    public static void UpdateFogColors(Color32[] fowColors, ICollection units)
    {
        // Compares the map area with the sum of r squared over all units. Example: a 100x100 map
        // (10000) and three units of range 30 (2700) take the per-unit path. When the summed value
        // reaches the map area, a single pass over all vertices is used.
        double meshArea = _realWidthX * _realWidthZ;
        double totalVisibilityArea = GetTotalVisibilityArea(units);

        if (meshArea > totalVisibilityArea)
        {
            UpdateFogColorsByUnits(fowColors, units);
        }
        else
        {
            UpdateFogColorsByCells(fowColors, units);
        }
    }

    private static double GetTotalVisibilityArea(IEnumerable units)
    {
        double result = 0;

        foreach (ObvoNexGameObject unit in units)
        {
            double r = unit.GetViewRange();
            result += r * r;
        }

        return result;
    }

    private static void UpdateFogColorsByUnits(Color32[] fowColors, IEnumerable units)
    {
        foreach (ObvoNexGameObject unit in units)
        {
            Vector3 pos = unit.GetObjectPosition();
            UpdateFogColors(fowColors, pos.x, pos.z, unit.GetViewRange());
        }
    }

    static float[] radius_cache = new float[1];
    static Vector3[] positions = new Vector3[1];

    static float ufcbc_xPt = 0f;
    static float ufcbc_zPt = 0f;
    static float ufcbc_radius;
    static int ufcbc_cellIndex = 0;

    static float xm = 0;
    static float ym = 0;

    private static void UpdateFogColorsByCells(Color32[] fowColors, ICollection units)
    {
        // The scratch arrays grow to twice the unit count only when they are too small, and they
        // are reused across calls. With 5 units and length 1 they become length 10.
        if (units.Count > radius_cache.Length)
        {
            radius_cache = new float[units.Count * 2];
            positions = new Vector3[units.Count * 2];
        }

        int j = 0;
        foreach (ObvoNexGameObject unit in (IEnumerable)units)
        {
            radius_cache[j] = unit.GetViewRange();
            positions[j] = unit.GetObjectPosition();
            ++j;
        }

        for (int i = 0; i < _verticesX; ++i)
        {
            ufcbc_xPt = _realMapX + i * _cellWidthX;
            for (int k = 0; k < _verticesZ; ++k)
            {
                ufcbc_cellIndex = i * _verticesZ + k; 

                // Vertices that are already revealed are skipped. Otherwise a vertex is cleared by
                // the first unit whose circle strictly contains it, and the unit loop then stops.
                if (fowColors[ufcbc_cellIndex].a == 0) continue;

                ufcbc_zPt = _realMapZ + k * _cellWidthZ;

                j = 0;
                for (int m = 0; m < units.Count; ++m)
                {
                    ufcbc_radius = radius_cache[m];

                    xm = ufcbc_xPt - positions[m].x;
                    ym = ufcbc_zPt - positions[m].z;
                    if (xm * xm + ym * ym < ufcbc_radius * ufcbc_radius)
                    {
                        fowColors[ufcbc_cellIndex].a = 0;
                        break;
                    }
                }
            }
        }
    }

    public void OpenFOG(Color32[] fowColors)
    {
        // Reveals the whole array by setting every alpha to 0. RGB is left as it was.
        for (int i = 0; i < fowColors.Length; ++i)
        {
            fowColors[i].a = 0;
        }
    }

    private static void UpdateFogColors(Color32[] fowColors, float X, float Z, float R)
    {
        // Widens the circle's bounding box by one cell on each side and clamps it to the grid.
        // Example: map X 0, cell 10, X 35, R 12 gives From (23/10 - 1) = 1 and To (47/10 + 1) = 5,
        // so the columns tested are 1 to 4.
        int iXFrom = GetMeshXIndex(X - R, -1);
        int iXTo = GetMeshXIndex(X + R, 1);
        int iZFrom = GetMeshZIndex(Z - R, -1);
        int iZTo = GetMeshZIndex(Z + R, 1);

        UpdateFogColorsSubset(fowColors, X, Z, R, iXFrom, iXTo, iZFrom, iZTo);
    }

    static float zPt = 0f;
    static int l_cellIndex = 0;
    private static void UpdateFogColorsSubset(Color32[] fowColors, float uX, float uZ, float R, int iXFrom, int iXTo, int iZFrom, int iZTo)
    {
        // The To indices are exclusive, which is why the clamp allows the vertex count itself.
        // Only fogged vertices strictly inside the circle are cleared. The xm and ym scratch
        // statics are shared with UpdateFogColorsByCells.
        for (int i = iXFrom; i < iXTo; ++i)
        {
            float l_currentX = _realMapX + i * _cellWidthX;
            
            for (int j = iZFrom; j < iZTo; ++j)
            {
                zPt = _realMapZ + j * _cellWidthZ;
                l_cellIndex = i * _verticesZ + j;

                if (fowColors[l_cellIndex].a > 0)
                {
                    xm = l_currentX - uX;
                    ym = zPt - uZ;
                    if (xm * xm + ym * ym < R * R)
                    {
                        fowColors[l_cellIndex].a = 0;
                    }
                }
            }
        }
    }

    private static void UpdateFogCell(Color32[] fowColors, int cellIndex, float cX, float cZ, float uX, float uZ, float R)
    {
        if (fowColors[cellIndex].a > 0 && MathUtils.IsPointInCircle(cX, cZ, uX, uZ, R))
        {
            fowColors[cellIndex].a = 0;
        }
    }

    // Private methods ---------------------------------------------------------------------------

    /// <summary>
    /// Скрывает юнитов врагов, попавших в зону невидимости.
    /// </summary>
    private void ConcealUnits()
    {
        // Контроллер игроков.
        PlayersController playersController = BattleControllers.GetPlayersController();
        // Перечислитель игроков.
        IEnumerable players = playersController.GetPlayers();
        // Holds the result of IsUnitUnderFog, that is, true when the object is under fog.
        bool isUnitVisible;

        // Обойти всех игроков.
        foreach (Player player in players)
        {
            // Это наш?
            if (playersController.IsPlayerLocal(player))
            {
                // Игнорируем.
                continue;
            }

            // Обойти юниты данного игрока.
            IEnumerable units = player.GetUnitsOnMap();
            // The visibility is flipped only when it disagrees with the fog: a fogged visible unit
            // is hidden, and a revealed hidden unit is shown. Matching states are left untouched.
            foreach (ObvoNexGameObject unit in units)
            {
                // Под туман сей юнит не попадает?
                if (!unit.IsAffectedByFogOfWar)
                {
                    continue;
                }

                // Этот юнит под туманом?
                isUnitVisible = IsUnitUnderFog(_meshColors, unit);

                // Скрыть или показать юнит в случае необходимости.
                if (isUnitVisible == unit.IsVisible())
                {
                    unit.SetVisible(!isUnitVisible);
                }
            }

            // Обойти здания данного игрока.
            IEnumerable buildings = player.GetBuildingsOnMap();

            // Buildings follow the same rule as units. Local players were already skipped above,
            // so only other players' objects are changed.
            foreach (ObvoNexGameObject building in buildings)
            {
                // Под туман сие здание не попадает?
                if (!building.IsAffectedByFogOfWar)
                {
                    continue;
                }

                // Это здание под туманом?
                isUnitVisible = IsUnitUnderFog(_meshColors, building);

                // Скрыть или показать здание в случае необходимости.
                if (isUnitVisible == building.IsVisible())
                {
                    building.SetVisible(!isUnitVisible);
                }
            }
        }
    }

    /// <summary>
    /// Возвращает индекс сетки по оси X для заданного значения X.
    /// </summary>
    /// <param name="x">Расчётное значение X.</param>
    /// <param name="correction">Добавка индека для округления.</param>
    /// <returns>Индекс сетки.</returns>
    private static int GetMeshXIndex(float x, int correction = 0)
    {
        // Converts a world coordinate to a vertex index and truncates it. With correction 0 this
        // gives the vertex at or below the point. The clamp runs before the cast, so negative
        // values become 0 and are not rounded toward zero.
        float xIndex = (x - _realMapX) / _cellWidthX + correction;

        if (xIndex < 0)
        {
            xIndex = 0;
        }
        if (xIndex > _verticesX)
        {
            xIndex = _verticesX;
        }

        return (int)xIndex;
    }

    /// <summary>
    /// Возвращает индекс сетки по оси Z для заданного значения Z.
    /// </summary>
    /// <param name="z">Расчётное значение Z.</param>
    /// <param name="correction">Добавка индека для округления.</param>
    /// <returns>Индекс сетки.</returns>
    private static int GetMeshZIndex(float z, int correction = 0)
    {
        // Does the same as GetMeshXIndex but for Z, using the Z origin, cell width and vertex
        // count.
        float zIndex = (z - _realMapZ) / _cellWidthZ + correction;

        if (zIndex < 0)
        {
            zIndex = 0;
        }
        if (zIndex > _verticesZ)
        {
            zIndex = _verticesZ;
        }

        return (int)zIndex;
    }

    /// <summary>
    /// Покрыт ли заданный юнит туманом?
    /// </summary>
    /// <param name="fowColors">Цвета силуэта.</param>
    /// <param name="unit">Проверяемый юнит.</param>
    /// <returns>Покрыт ли заданный юнит туманом?</returns>
    public static bool IsUnitUnderFog(Color32[] fowColors, ObvoNexGameObject unit)
    {
        bool result;
        // Results are cached per color array and per object until the next ClearCache, so repeat
        // queries in one step skip the grid lookup.
        if (!TryGetCachedValue(fowColors, unit, out result))
        {
            Vector3 unitPos = unit.GetObjectPosition();
            result = IsPointUnderFog(fowColors, unitPos);
            AddToCache(fowColors, unit, result);
        }

        return result;
    }

    /// <summary>
    /// Покрыта точка туманом?
    /// </summary>
    /// <param name="fowColors">Цвета силуэта.</param>
    /// <param name="point">Проверяемая точка.</param>
    /// <returns>Покрыта ли эта точка туманом?</returns>
    public static bool IsPointUnderFog(Color32[] fowColors, Vector3 point)
    {
        int pX = GetMeshXIndex(point.x);
        int pZ = GetMeshZIndex(point.z);

        // A point counts as fogged only when its vertex has the full maxOpacity alpha. In the raw
        // array any reveal sets alpha to 0.
        return fowColors[pX * _verticesZ + pZ].a == _maxOpacity;
    }

    #region Colors array accessing

    public static void SetColorsArray(Color32[] colors)
    {
        // Replaces the raw array that CallFixedUpdate blurs and ConcealUnits reads. It must hold
        // _verticesCount entries.
        _meshColors = colors;
    }

    public static Color32[] CreateColorsArray()
    {
        Color32[] colors;

        // Uses the size and opacity set by Init. If called earlier, _verticesCount is 0 and the
        // array is empty.
        colors = new Color32[_verticesCount];

        for (int i = 0; i < _verticesCount; i++)
            colors[i] = new Color32(0, 0, 0, _maxOpacity);

        return colors;
    }

    /// <summary>
    /// Максимальная непрозрачность силуэта.
    /// </summary>
    private static byte _maxOpacity;
    private static byte _blurAperture;
    private static int _verticesX;
    private static int _verticesZ;
    private static int _verticesCount;

    private static float _realMapX;
    private static float _realMapZ;
    private static float _realWidthX;
    private static float _realWidthZ;
    private static float _cellWidthX;
    private static float _cellWidthZ;

    /// <summary>
    /// Цвета сетки тумана.
    /// </summary>
    private static Color32[] _meshColors;
    private static Color32[] _meshColorsBlurred;

    private static void BlurColorsArray(Color32[] fowColors, int apertureSize)
    {
        Color32[] blurColors = new Color32[fowColors.Length];
        Array.Copy(fowColors, blurColors, fowColors.Length);

        BlurColorsArrayAllocated(blurColors, fowColors, apertureSize);
    }

    private static void BlurColorsArrayAllocated(Color32[] srcColors, Color32[] dstColors, int apertureSize)
    {
        // Box blur of alpha only: each interior vertex gets the mean of a (2a+1) squared window of
        // source alphas. With aperture 1, four neighbours at 32 and five at 0 give 128/9, stored
        // as 14.
        int effApertureSize = 2 * apertureSize + 1;

        for (int i = 0; i < _verticesX; i++)
            for (int j = 0; j < _verticesZ; j++)
            {
                // The whole color is copied first. Vertices within the aperture of the low edges,
                // and one more row and column on the high edges, keep their source alpha
                // unchanged.
                dstColors[i * _verticesZ + j] = srcColors[i * _verticesZ + j];

                if (i < apertureSize || i >= _verticesX - apertureSize - 1 || j < apertureSize || j >= _verticesZ - apertureSize - 1)
                    continue;

                float alpha = 0;
                // The window is read from the source array while the destination is written, so
                // the two arrays must be different.
                for (int di = -apertureSize; di <= apertureSize; di++)
                    for (int dj = -apertureSize; dj <= apertureSize; dj++)
                        alpha += srcColors[(i + di) * _verticesZ + (j + dj)].a;

                alpha = alpha / (effApertureSize * effApertureSize);
                dstColors[i * _verticesZ + j].a = (byte)alpha;
            }
    }
    
    #endregion

    #region Access cache

    private static void ClearCache()
    {
        // Only the inner dictionaries are emptied. The entry for each color array stays and is
        // reused by AddToCache.
        foreach(Dictionary<ObvoNexGameObject, bool> visibilityDictionary in unitsVisibilityCache.Values)
        {
            visibilityDictionary.Clear();
        }
    }

    private static bool TryGetCachedValue(Color32[] colors, 
                                          ObvoNexGameObject obj, 
                                          out bool visibility)
    {
        bool result = false;
        visibility = false;
        Dictionary<ObvoNexGameObject, bool> objectVisibilities;
        bool objectVisibility;
        // Both lookups must succeed. On a miss the method returns false, and visibility is false.
        if (unitsVisibilityCache.TryGetValue(colors, out objectVisibilities) &&
            objectVisibilities.TryGetValue(obj, out objectVisibility))
        {
            visibility = objectVisibility;
            result = true;
        }

        return result;
    }

    private static void AddToCache(Color32[] colors, ObvoNexGameObject obj, bool visibility)
    {
        Dictionary<ObvoNexGameObject, bool> objectVisibilities;
        // Creates the inner dictionary the first time a color array is seen. After that it adds
        // the object or overwrites its value.
        if (!unitsVisibilityCache.TryGetValue(colors, out objectVisibilities))
        {
            objectVisibilities = new Dictionary<ObvoNexGameObject, bool>();
            unitsVisibilityCache.Add(colors, objectVisibilities);
        }

        if (!objectVisibilities.ContainsKey(obj))
        {
            objectVisibilities.Add(obj, visibility);
        }
        else
        {
            objectVisibilities[obj] = visibility;
        }

    }

    #endregion
}
