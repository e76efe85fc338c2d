/*
 * Prepares a decoration's materials for dynamic shading and swaps its LODGroup for a
 * QualityModelSelector. Init collects the shared materials of the child renderers and configures
 * them, and Deinit resets that same set, so Deinit relies on Init having run.
 */
using UnityEngine;
using System.Collections.Generic;

public class HCDecoration : MonoBehaviour {
    public bool secondatyObject = false;
    /// <summary>
    /// Because this is a set, a material shared by many renderers is configured and reset only
    /// once.
    /// </summary>
    HashSet<Material> materials = new HashSet<Material>();
    public void Init(Bounds worldBounds) {
        PrepareMaterials();
        replaceLODController();
    }
    public void Deinit() {
        foreach(Material material in materials) {
            DynamicShadingConfgurator.ResetMaterial(material);
        }
    }
    void PrepareMaterials() {
        MeshRenderer[] renderers = this.GetComponentsInChildren<MeshRenderer>();
        foreach(MeshRenderer renderer in renderers) {
            Material sharedMaterial = renderer.sharedMaterial;
            if(sharedMaterial != null) {
                materials.Add(sharedMaterial);
                // The shared material is passed, not an instance, so the configuration reaches
                // every renderer that uses it.
                DynamicShadingConfgurator.ConfigureMaterial(sharedMaterial);
            }
        }
    }
    void replaceLODController() {
        LODGroup lod = this.GetComponentInChildren<LODGroup>();
        if(lod != null) {
            // Only the first LODGroup found is removed, and Unity defers the Destroy to the end of
            // the frame. The selector is added to this object, not to the LODGroup's object.
            Destroy(lod);
            this.gameObject.AddComponent<QualityModelSelector>();
        }
    }
    Vector2[] CalculateUvsWithinBounds(Vector3[] vertices, Bounds bounds, Transform ownerTransform) {
        Vector2[] uvs = new Vector2[vertices.Length];
        Bounds terrainBounds = BattleControllers.GetTerrainController().GetExtendedTerrainBounds();
        for(int i = 0; i < uvs.Length; i++) {
            Vector3 worldVertex = ownerTransform.TransformPoint(vertices[i]);
            // With bounds x from 0 to 10 and a world x of 2.5, the part is 0.25 and u is 0.75, so
            // the coordinates run from 1 at min to 0 at max.
            float u = 1.0f - partOfRange(worldVertex.x, bounds.min.x, bounds.max.x);
            float v = 1.0f - partOfRange(worldVertex.z, bounds.min.z, bounds.max.z);
            uvs[i] = new Vector2(u, v);
        }
        return uvs;
    }
    float partOfRange(float testValue, float from, float to) {
        float result = 0;
        // Values are clamped to the range 0 to 1. When from equals to, any value above from also
        // meets this branch, so the division never sees zero width.
        if(testValue >= to) {
            result = 1.0f;
        } else if(testValue > from) {
            result = (testValue - from) / (to - from);
        }
        return result;
    }
}
