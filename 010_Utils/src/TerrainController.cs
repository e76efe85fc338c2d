/*
 * Holds the scene's terrain and air reference surfaces, captured once at construction: their
 * colliders, their heights and a road marker position. Callers use it to raycast against the air
 * surface, to flatten points onto the terrain or air height according to an object's battle layer,
 * and to query bounds. One bounds variant is padded by the game world's margins. The Unity terrain
 * collider is picked from the current terrain quality setting. SwitchFowProjection toggles
 * fog-of-war shading on every material under the terrain volume.
 */
using UnityEngine;
using Utils.Quality;

public class TerrainController
{
    private readonly Collider worldCollider;
    private readonly GameObject terrainVolume;
    private readonly Collider airCollider;
    private readonly Collider unityTerrainCollider;

    private readonly Vector3 pointOnRoad;

    private float terrainY;
    private readonly float airY;

    public TerrainController(GameObject terrainSurface, GameObject terrainVolume, GameObject airSurface,
        Terrain terrain, GameObject pointOnRoadMarker)
    {
        worldCollider = terrainSurface.GetComponent<Collider>();
        terrainY = terrainSurface.transform.position.y;
        this.terrainVolume = terrainVolume;

        airCollider = airSurface.GetComponent<Collider>();
        airY = airSurface.transform.position.y;

        if (terrain != null)
        {
            // At VeryLow, Low and Med quality, the simplified terrain's collider stands in for the
            // full terrain's collider; other qualities use the terrain's own collider. Without a
            // terrain, the collider stays null.
            switch (QualityController.Instance.GetTerrainQuality())
            {
                case QualityState.VeryLow:
                case QualityState.Low:
                case QualityState.Med:
                    unityTerrainCollider = SimpleTerrainController.Instance.GetComponent<Collider>();
                    break;
                default:
                    unityTerrainCollider = terrain.GetComponent<Collider>();
                    break;
            }
        }
        else
        {
            DebugExtension.LogWarning("Terrain not configurated!");
        }

        // Vector3 is a struct, so this stores a copy; later moves of the marker are not seen.
        pointOnRoad = pointOnRoadMarker.transform.position;
    }
    
    

    public bool Raycast(Ray ray, out RaycastHit hit)
    {
        return airCollider.Raycast(ray, out hit, Mathf.Infinity);
    }

    /// <summary>
    /// Hits only the air surface collider, with unlimited distance.
    /// </summary>
    public bool RaycastAir(Ray ray, out RaycastHit hit)
    {
        return airCollider.Raycast(ray, out hit, Mathf.Infinity);
    }

    public Bounds GetSurfaceBounds()
    {
        return worldCollider.bounds;
    }

    public Bounds GetTerrainBounds()
    {
        return BoundsCalculator.GetBounds(terrainVolume);
    }

    public Bounds GetExtendedTerrainBounds()
    {
        // Only X and Z are padded, and Y keeps the terrain volume's extent. The margin's x pads
        // the min side and its y pads the max side; for example, X 0..100 with XWorldMargin (5,
        // 10) becomes -5..110.
        Bounds localTerrainBounds = BoundsCalculator.GetBounds(terrainVolume);

        float localXBoundMin = localTerrainBounds.min.x - GameWorld.GetInstance().XWorldMargin.x;
        float localXBoundMax = localTerrainBounds.max.x + GameWorld.GetInstance().XWorldMargin.y;
        float localZBoundMin = localTerrainBounds.min.z - GameWorld.GetInstance().ZWorldMargin.x;
        float localZBoundMax = localTerrainBounds.max.z + GameWorld.GetInstance().ZWorldMargin.y;

        Vector3 boundsMinForSet = localTerrainBounds.min;
        boundsMinForSet.x = localXBoundMin;
        boundsMinForSet.z = localZBoundMin;

        Vector3 boundsMaxForSet = localTerrainBounds.max;
        boundsMaxForSet.x = localXBoundMax;
        boundsMaxForSet.z = localZBoundMax;

        localTerrainBounds.SetMinMax(boundsMinForSet, boundsMaxForSet);
        return localTerrainBounds;
    }

    public Bounds GetUnityTerrainBounds()
    {
        if (unityTerrainCollider != null)
            return unityTerrainCollider.bounds;
        // Without a terrain collider, returns an empty bounds centred at the origin.
        return new Bounds();
    }

    public Collider GetWorldCollider()
    {
        return worldCollider;
    }

    public Collider GetAirCollider()
    {
        return airCollider;
    }

    public Collider GetTarrainCollider()
    {
        return unityTerrainCollider;
    }

    public Vector3 SamplePointOnTerrain(Vector3 sourcePoint)
    {
        // Replaces only the height, using the terrain surface's height captured at construction; X
        // and Z pass through unchanged.
        sourcePoint.y = terrainY;
        return sourcePoint;
    }

    public Vector3 SamplePointOnAir(Vector3 sourcePoint)
    {
        sourcePoint.y = airY;
        return sourcePoint;
    }

    public Vector3 SamplePointForObject(Vector3 sourcePoint, ObvoNexGameObject sgo)
    {
        // Air-layer objects go to the air surface height; every other layer goes to the terrain
        // height.
        if (sgo.battleLayer == Attributes.BattleLayer.Air)
        {
            return SamplePointOnAir(sourcePoint);
        }

        return SamplePointOnTerrain(sourcePoint);
    }

    /// <summary>
    /// Walks the whole hierarchy depth-first. It edits sharedMaterial, so the change reaches every
    /// renderer that uses that material, not just this object.
    /// </summary>
    private void SwitchFowProjectionRecursively(GameObject _go, bool _mode)
    {
        var mr = _go.GetComponent<MeshRenderer>();
        if (mr != null && mr.sharedMaterial != null)
        {
            if (_mode)
            {
                DynamicShadingConfgurator.ConfigureMaterial(mr.sharedMaterial);
            }
            else
            {
                DynamicShadingConfgurator.ResetMaterial(mr.sharedMaterial);
            }
        }

        for (int i = 0; i < _go.transform.childCount; i++)
        {
            SwitchFowProjectionRecursively(_go.transform.GetChild(i).gameObject, _mode);
        }
    }

    public void SwitchFowProjection(bool mode)
    {
        // Does nothing when no terrain volume was given.
        if (terrainVolume != null)
        {
            SwitchFowProjectionRecursively(terrainVolume, mode);
        }
    }

    public GameObject GetTerrainVolumeGO()
    {
        return terrainVolume;
    }

    public Vector3 GetPointOnRoad()
    {
        return pointOnRoad;
    }
}
