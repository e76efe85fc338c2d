/*
 * Caches one material instance per id, loading each from Resources at a path that
 * QualityController derives from the current material preset. The cache is cleared whenever effect
 * quality changes. GetMaterial returns either the cached instance itself or a fresh copy of it. On
 * resume, RestoreMaterials resets render textures, gathers the textures restored by each
 * CameraRenderTextureAssigner, and rebinds fog-of-war and illumination textures on cached and
 * player materials.
 */
using UnityEngine;
using Utils.Quality;

using System.Collections.Generic;

public class MaterialController : SingletonMonoBehaviour<MaterialController>
{
	private QualityController qualityController = null;
	private Dictionary<string, Material> cacheMaterials = null;

	void Awake ()
	{
		cacheMaterials = new Dictionary<string, Material>();
		
		qualityController = QualityController.Instance;
		qualityController.ChangeEffectQuality.Subscribe(new WeakDelegate._Delegate(ResetCache));
	}
	
	void ResetCache()
	{
		cacheMaterials.Clear();
	}
	
	public Material GetMaterial(string id, bool dynamic_shading_configure = false, bool shared = false)
	{
		Material material = null;
		// Without a quality controller only ids already cached can be returned. A failed load
		// leaves the id uncached, so null is returned and the load is retried on the next call.
		if ((qualityController != null) && !cacheMaterials.ContainsKey(id))
		{
			string presset = qualityController.GetMaterialPresset();
			string materialPath = qualityController.GetAliace("materails", presset, id);
			Material diffResource = Resources.Load(materialPath, typeof(Material)) as Material;
			if (diffResource != null)
			{
				// The loaded asset is copied before caching, so edits to the cached material do
				// not reach the asset.
				cacheMaterials[id] = Instantiate(diffResource);
				cacheMaterials[id].name = materialPath + "(" + presset + ")";
				
				if (dynamic_shading_configure)
				{
					DynamicShadingConfgurator.ConfigureMaterial(cacheMaterials[id]);
				}
			}
		}
		
		if (cacheMaterials.ContainsKey(id))
		{
			if (shared)
				material = cacheMaterials[id];
			else
			{
				// Non-shared requests get a new copy on every call, which the caller may change
				// without affecting the cache.
				material = Instantiate(cacheMaterials[id]);
				if (dynamic_shading_configure)
				{
					DynamicShadingConfgurator.ConfigureMaterial(material);
				}
			}
		}
		return material;
	}
	
	void OnApplicationPause(bool appPause)
	{
		// For Emulate New assets are loaded its say to reset reference.
		if (!appPause)
			RestoreMaterials();	
	}
	
	public void RestoreMaterials ()
	{
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		
		CameraRenderTextureAssigner[] textureAssigners = Object.FindObjectsOfType<CameraRenderTextureAssigner>();
		
		if (RenderTexturesController.Instance)
		{
			// Restore Render Texture references and create it if not have anyone
			RenderTexturesController.Instance.Reset();
			
			if (textureAssigners != null)
			{
				foreach (CameraRenderTextureAssigner textureAssigner in textureAssigners)
				{
					// Textures are keyed by the name GetRenderTexture returns. RestoreMaterial
					// looks up the keys "Fog Of War" and "Illumination".
					textures[textureAssigner.GetRenderTexture()] = textureAssigner.ForceRestore();
				}
			}
			
			foreach (var matItem in cacheMaterials)
			{
				DebugExtension.Log("Try restore material: " + matItem.Key);
				RestoreMaterial(matItem.Value, textures);	
			}
			
			if(BattleControllers.IsInited())
			{
				PlayersController playersController = BattleControllers.GetPlayersController();
				if(playersController != null)
				{
					List<Material> restoreMaterialList = playersController.GetRestorableMaterials();
					foreach(Material material in restoreMaterialList)
					{
						RestoreMaterial(material, textures);	
					}
				}
			}
		}
	}
	
	
	void RestoreMaterial(Material material, Dictionary<string, Texture> textures)
	{
		material.hideFlags = HideFlags.DontSave;
		
		if (material.HasProperty("_FOGwar") && textures.ContainsKey("Fog Of War"))
		{
			material.SetTexture("_FOGwar", textures["Fog Of War"]);
		}
		
		if (material.HasProperty("_ShadowTex") && textures.ContainsKey("Fog Of War"))
		{
			material.SetTexture("_ShadowTex", textures["Fog Of War"]);
		}
		
		if (material.HasProperty("_IlluminationTex") && textures.ContainsKey("Illumination"))
		{
			material.SetTexture("_IlluminationTex", textures["Illumination"]);
		}
	}
}
