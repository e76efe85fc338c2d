/*
 * Keeps an optional saved graphics quality profile and writes it into the local XML store as a
 * QualitySettings element holding one Profile element. The Profile's attributes mirror the
 * QualityProfile fields, and its RenderTexture children list render-texture settings. Load and
 * Save must use the same attribute names, including mixed-case ones such as TextureQuality and
 * maxLodLevel. The profile is handed in and out only through SetSavedQualityProfile and
 * GetSavedQualityProfile, and Reset drops it so that nothing is saved.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Utils.Quality;
using System.Xml;

public class HCPlayerProfileQualitySettings : HCPlayerProfileBase
{
	private static readonly string xmlRootName 			= "QualitySettings";
	private static readonly string keyProfileElement 	= "Profile";
	private static readonly string keyRenderTextureElement	= "RenderTexture";
	/// <summary>
	/// Null until loaded or set; a null profile makes Save write nothing.
	/// </summary>
	private QualityProfile profile = null;

	public HCPlayerProfileQualitySettings(HCPlayerProfile pp)
	{
		
	}

	public override void LoadLocal(System.Xml.XmlDocument doc, System.Xml.XmlElement root, int baseVersion, int saveVersion)
	{
		base.LoadLocal(doc, root, baseVersion, saveVersion);
		Load(doc, root);
	}
	
	public override void StoreLocal(System.Xml.XmlDocument doc, System.Xml.XmlElement root, int version)
	{
		base.StoreLocal(doc, root, version);
		Save(doc, root);
	}
	
	private void Load(System.Xml.XmlDocument doc, System.Xml.XmlElement root)
	{
		// Only the first QualitySettings and the first Profile elements found among the
		// descendants are read; if either is missing, profile keeps its current value.
		XmlNodeList list = root.GetElementsByTagName(xmlRootName);
		if(list.Count > 0)
		{
            XmlElement newRoot = (XmlElement)list[0];
			list = newRoot.GetElementsByTagName(keyProfileElement);
            if (list.Count > 0)
            {
                XmlElement profileEl = (XmlElement)list[0];
                // A fresh profile replaces the old one before any attribute is parsed.
                profile = new Utils.Quality.QualityProfile();
                string value = profileEl.GetAttribute("anisotropicFiltering");
                // Enum attributes must hold a member name as written by Save. GetAttribute gives
                // an empty string for an absent attribute, Enum.Parse throws on that or on an
                // unknown name, and the exception leaves Load.
                profile.anisotropicFiltering = (AnisotropicFiltering)Enum.Parse(typeof(AnisotropicFiltering), value);
                value = profileEl.GetAttribute("antiAliasing");
                // TryParse sets the field to 0 or false when the text does not parse, so a missing
                // numeric attribute loads as zero rather than keeping a default.
                int.TryParse(value, out profile.antiAliasing);
                value = profileEl.GetAttribute("blendWeights");
                profile.blendWeights = (BlendWeights)Enum.Parse(typeof(BlendWeights), value);
                value = profileEl.GetAttribute("lodBias");
                // Floats are written and parsed in the current culture, so they read back as
                // written only under the same culture settings.
                float.TryParse(value, out profile.lodBias);
                value = profileEl.GetAttribute("maxLodLevel");
                int.TryParse(value, out profile.maxLODLevel);
                value = profileEl.GetAttribute("maxQueuedFrames");
                int.TryParse(value, out profile.maxQueuedFrames);
                value = profileEl.GetAttribute("particleRaycastBudget");
                int.TryParse(value, out profile.particleRaycastBudget);
                value = profileEl.GetAttribute("pixelLightCount");
                int.TryParse(value, out profile.pixelLightCount);
                value = profileEl.GetAttribute("shadowCascades");
                int.TryParse(value, out profile.shadowCascades);
                value = profileEl.GetAttribute("shadowDistance");
                float.TryParse(value, out profile.shadowDistance);
                value = profileEl.GetAttribute("shadowProjection");
                profile.shadowProjection = (ShadowProjection)Enum.Parse(typeof(ShadowProjection), value);
                value = profileEl.GetAttribute("softVegetation");
                bool.TryParse(value, out profile.softVegetation);
                value = profileEl.GetAttribute("TextureQuality");
                int.TryParse(value, out profile.textureQuality);
                value = profileEl.GetAttribute("vSyncCount");
                int.TryParse(value, out profile.vSyncCount);
                value = profileEl.GetAttribute("finalRenderSize");
                float.TryParse(value, out profile.finalRenderSize);
                value = profileEl.GetAttribute("TerrainQuality");
                profile.terrainQuality = (QualityState)Enum.Parse(typeof(QualityState), value);
                value = profileEl.GetAttribute("MaterialPresset");
                // The two preset names are copied as text; an absent attribute gives an empty
                // string.
                profile.material_preset = value;
                value = profileEl.GetAttribute("UIPresset");
                profile.ui_presset = value;
                // RenderTexture elements are searched under this Profile element; finding none
                // gives an empty array, never null.
                list = profileEl.GetElementsByTagName(keyRenderTextureElement);
                List<RenderTextureData> tmp_list = new List<RenderTextureData>();
                foreach (XmlElement rt in list)
                {
                    RenderTextureData newData = new RenderTextureData();
                    value = rt.GetAttribute("id");
                    newData.id = value;
                    value = rt.GetAttribute("width");
                    int.TryParse(value, out newData.width);
                    value = rt.GetAttribute("height");
                    int.TryParse(value, out newData.height);
                    value = rt.GetAttribute("depth");
                    int.TryParse(value, out newData.depth);
                    value = rt.GetAttribute("filteringMode");
                    // The same enum-parse rule applies to filteringMode and wrapMode.
                    newData.filterMode = (FilterMode)Enum.Parse(typeof(FilterMode), value);
                    value = rt.GetAttribute("anisotropicLevel");
                    int.TryParse(value, out newData.anisotropicLevel);
                    value = rt.GetAttribute("antiAliasing");
                    int.TryParse(value, out newData.antiAliasing);
                    value = rt.GetAttribute("wrapMode");
                    newData.wrapMode = (TextureWrapMode)Enum.Parse(typeof(TextureWrapMode), value);
                    tmp_list.Add(newData);
                }
                profile.renderTextures = tmp_list.ToArray();

            }
		}
	}
	
	/// <summary>
	/// Requires non-null renderTextures when a profile is set; a null profile, as after Reset,
	/// writes nothing.
	/// </summary>
	private void Save(System.Xml.XmlDocument doc, System.Xml.XmlElement root)
	{
		if (profile == null)
			return;
		XmlElement rootEl = doc.CreateElement(xmlRootName);
		XmlElement newEl = doc.CreateElement(keyProfileElement);
		
        newEl.SetAttribute("anisotropicFiltering", profile.anisotropicFiltering.ToString());
        newEl.SetAttribute("antiAliasing", profile.antiAliasing.ToString());
        newEl.SetAttribute("blendWeights", profile.blendWeights.ToString());
        // lodBias, shadowDistance and finalRenderSize are floats and the other numbers are ints;
        // softVegetation is a bool written as True or False, which bool.TryParse reads back.
        newEl.SetAttribute("lodBias", profile.lodBias.ToString());
        newEl.SetAttribute("maxLodLevel", profile.maxLODLevel.ToString());
        newEl.SetAttribute("maxQueuedFrames", profile.maxQueuedFrames.ToString());
        newEl.SetAttribute("particleRaycastBudget", profile.particleRaycastBudget.ToString());
        newEl.SetAttribute("pixelLightCount", profile.pixelLightCount.ToString());
        newEl.SetAttribute("shadowCascades", profile.shadowCascades.ToString());
        newEl.SetAttribute("shadowDistance", profile.shadowDistance.ToString());
        newEl.SetAttribute("shadowProjection", profile.shadowProjection.ToString());
        newEl.SetAttribute("softVegetation", profile.softVegetation.ToString());
        newEl.SetAttribute("TextureQuality", profile.textureQuality.ToString());
        newEl.SetAttribute("vSyncCount", profile.vSyncCount.ToString());
        newEl.SetAttribute("finalRenderSize", profile.finalRenderSize.ToString());
        newEl.SetAttribute("TerrainQuality", profile.terrainQuality.ToString());
        newEl.SetAttribute("MaterialPresset", profile.material_preset);
        newEl.SetAttribute("UIPresset", profile.ui_presset);
        foreach (RenderTextureData data in profile.renderTextures)
        {
            XmlElement newRTEl = doc.CreateElement(keyRenderTextureElement);
            newRTEl.SetAttribute("id", data.id);
            newRTEl.SetAttribute("width", data.width.ToString());
            newRTEl.SetAttribute("height", data.height.ToString());
            newRTEl.SetAttribute("depth", data.depth.ToString());
            newRTEl.SetAttribute("filteringMode", data.filterMode.ToString());
            newRTEl.SetAttribute("anisotropicLevel", data.anisotropicLevel.ToString());
            newRTEl.SetAttribute("antiAliasing", data.antiAliasing.ToString());
            newRTEl.SetAttribute("wrapMode", data.wrapMode.ToString());
            // Render-texture elements nest inside Profile, matching where Load looks for them.
            newEl.AppendChild(newRTEl);
        }

        rootEl.AppendChild(newEl);
		// Each call appends a new QualitySettings element; Load reads back the first one.
		root.AppendChild(rootEl);
	}

    public QualityProfile GetSavedQualityProfile()
    {
        // Returns the stored reference itself, or null when no profile was loaded or set.
        return profile;
    }

    public void SetSavedQualityProfile(QualityProfile p)
    {
        // The profile is kept by reference, so later changes to p show up in the next save.
        profile = p;
    }

	public override void Reset()
	{
		base.Reset();
		profile = null;
	}
}
