/*
 * Pushes shared shading data into the materials of game objects. Init reads the terrain bounds and
 * the world's shading and illumination textures into two static name-to-value maps.
 * ConfigureObject or ConfigureMaterial then writes every entry into each material under its shader
 * property name, and ResetObject or ResetMaterial clears the texture entries again. Both maps are
 * shared static state, so Init must run before any configure or reset call, and after Deinit those
 * calls throw until Init runs again.
 */
using System.Collections.Generic;
using UnityEngine;

public static class DynamicShadingConfgurator
{
    static Dictionary<string, Vector4> boundsData;
    static Dictionary<string, Texture> textureData;

    public static void Init()
    {
        boundsData = new Dictionary<string, Vector4>();
        // One vector serves both bound names, so they always match for a given Init call.
        Vector4 bounds = CalculateBounds();
        boundsData.Add("_ShadowBoundRectangle", bounds);
        boundsData.Add("_WorldBoundsRectangle", bounds);

        textureData = new Dictionary<string, Texture>();
        // The same shading texture is bound under two property names.
        textureData.Add("_ShadowTex", GameWorld.GetInstance().ShadingTexture);
        textureData.Add("_FOGwar", GameWorld.GetInstance().ShadingTexture);
        textureData.Add("_IlluminationTex", GameWorld.GetInstance().IlluminationTexture);
    }

    public static void Deinit()
    {
        boundsData = null;
        textureData = null;
    }

    public static void ConfigureObject(ObvoNexGameObject sgo)
    {
        var renderers = sgo.GetComponentsInChildren<Renderer>();
        foreach (var r in renderers)
        {
            // sharedMaterials is used, so the change lands on the material asset itself, and every
            // other renderer sharing that material sees it too.
            Material[] materials = r.sharedMaterials;
            if (materials == null) continue;

            foreach (var m in materials)
            {
                ConfigureMaterial(m);
            }
        }
    }

    public static void ResetObject(ObvoNexGameObject sgo)
    {
        var renderers = sgo.GetComponentsInChildren<Renderer>();
        foreach (var r in renderers)
        {
            Material[] materials = r.sharedMaterials;
            if (materials == null) continue;

            foreach (var m in materials)
            {
                ResetMaterial(m);
            }
        }
    }

    public static void ConfigureMaterial(Material material)
    {
        ConfigureMaterialWithBounds(material, boundsData);
        ConfigureMaterialWithTextures(material, textureData);
    }

    public static void ResetMaterial(Material material)
    {
        ResetMaterialWithBounds(material, boundsData);
        ResetMaterialWithTextures(material, textureData);
    }

    static void ConfigureMaterialWithBounds(Material material, Dictionary<string, Vector4> bounds)
    {
        foreach (string key in bounds.Keys)
        {
            material.SetVector(key, bounds[key]);
        }
    }

    static void ResetMaterialWithBounds(Material material, Dictionary<string, Vector4> bounds)
    {
    }

    static void ConfigureMaterialWithTextures(Material material, Dictionary<string, Texture> textures)
    {
        foreach (string key in textures.Keys)
        {
            material.SetTexture(key, textures[key]);
        }
    }

    static void ResetMaterialWithTextures(Material material, Dictionary<string, Texture> textures)
    {
        foreach (string key in textures.Keys)
        {
            // Textures are cleared by setting null on each key; bound vectors are left as they
            // were.
            material.SetTexture(key, null);
        }
    }

    static Vector4 CalculateBounds()
    {
        // Example: terrain bounds with min (-50, 0, -20) and size (100, 10, 40) give (-50, -20,
        // 100, 40). That is the XZ footprint as origin plus width and depth, with height dropped.
        Bounds bounds = BattleControllers.GetTerrainController().GetExtendedTerrainBounds();
        return new Vector4(bounds.min.x, bounds.min.z, bounds.size.x, bounds.size.z);
    }

}
