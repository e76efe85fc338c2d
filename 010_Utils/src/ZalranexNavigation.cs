/*
 * Lazily built singleton holding one ZalranexNavMesh per layer name in
 * ApplicationSettings.NavigationLayersToProcess. The first Instance access builds every mesh from
 * ContoursController data, so that controller must already hold the layers' contours. Deinit
 * cleans up each mesh and drops the instance, so the next access rebuilds everything.
 */
using System.Collections.Generic;
using UnityEngine;

public class ZalranexNavigation
{
    private static ZalranexNavigation self = null;
    private Dictionary<string, ZalranexNavMesh> navigationsByLayers;
    private ZalranexNavigation()
    {
        navigationsByLayers = new Dictionary<string, ZalranexNavMesh>();
        foreach (string layerName in ApplicationSettings.NavigationLayersToProcess)
        {
            var layerNavMesh = new ZalranexNavMesh();
            // For each layer, createDomain is called before CreateMesh. A repeated layer name
            // throws on Dictionary.Add.
            layerNavMesh.createDomain(ContoursController.Instance.GetBoundingRectForNavigationLayer(layerName));
            layerNavMesh.CreateMesh(ContoursController.Instance.GetContoursForNavigationLayer(layerName));
            navigationsByLayers.Add(layerName, layerNavMesh);
        }        
    }

    public static ZalranexNavigation Instance
    {
        get
        {
            if (self == null) self = new ZalranexNavigation();
            return self;
        }
    }

    public static void Deinit()
    {
        if(self != null)
        {
            self.CleanUp();
        }
        self = null;
    }

    private void CleanUp()
    {
        foreach(var navigation in navigationsByLayers.Values)
        {
            navigation.CleanUp();
        }
    }

    public void Init()
    {

    }

    /// <summary>
    /// Each key must be a built layer; an unknown key throws KeyNotFoundException from
    /// GetNavigationForLayer.
    /// </summary>
    public void Init(Dictionary<string, Vector3> alwaysReacheblePointsByLayers)
    {
        foreach (var layerAndPoint in alwaysReacheblePointsByLayers)
        {
            ZalranexNavMesh layerNavMesh = GetNavigationForLayer(layerAndPoint.Key);
            layerNavMesh.SetAlwaysReachablePoint(layerAndPoint.Value);
        }
    }

    public ZalranexNavMesh GetNavigationForLayer(string layerName)
    {
        return navigationsByLayers[layerName];
    }

    public void DrawDebugInfo()
    {
        foreach (string layerName in ApplicationSettings.NavigationLayersToProcess)
        {
            ZalranexNavMesh layerNavMesh = GetNavigationForLayer(layerName);
            DebugExtension.DrawEdges(layerNavMesh.mesh);
        }
    }
}
