using System;
using UnityEngine;

namespace Utils.Quality
{
	[Serializable]
	public class QualityProfile
	{
		/// <summary>
		/// String keys naming each profile property, one constant per field.
		/// </summary>
		public static class PropertyNames
		{
			public const string ProfileId             = "Profile Id";

			// QualitySettings Properties
			public const string AnistropicFiltering   = "anisotropicFiltering";
			public const string AntiAliasing           = "antiAliasing";
			public const string BlendWeights          = "blendWeights";
			// number of blend weights

			public const string LodBias               = "lodBias";
			public const string MaxLodLevel           = "maxLodLevel";
			public const string MaxQueuedFrames       = "maxQueuedFrames";
			public const string ParticleRaycastBudget = "particleRaycastBudget";
			public const string PixelLightCount       = "pixelLightCount";
			public const string ShadowCascades        = "shadowCascades";
			public const string ShadowDistance        = "shadowDistance";
			public const string ShadowProjection      = "shadowProjection";
			public const string SoftVegetation        = "softVegetation";
			public const string TextureQuality        = "TextureQuality";
			public const string VsyncCount            = "vSyncCount";

			public const string FinalRenderSize       = "finalRenderSize";
			public const string TerrainQuality 		  = "TerrainQuality";
			public const string MaterialPresset       = "MaterialPresset";
			public const string UIPresset			  = "UIPresset";

			public const string RenderTextureId                        = "id";
			public const string RenderTextureWidth                     = "width";
			public const string RenderTextureHeight                    = "height";
			public const string RenderTextureDepth                     = "depth";
			public const string RenderTextureFilteringMode             = "filteringMode";
			public const string RenderTextureAnistropicFilteringLevel  = "anisotropic";
			public const string RenderTextureAntiAliasing              = "antiAliasing";
			public const string RenderTextureWrapMode                  = "wrapMode";
		}

		// General Profile Properties
		public string                id                    = "New Profile";
		public int		             pixelLightCount       = 1; // from :  0 to :  2 - desctiption - The maximum number of pixel lights that should affect any object - Pixel Light Count
		public int                   textureQuality        = 1; //from :  0 to :  3 - desctiption - 0 means full resolution 3 means reduced to 1/8 - Texture Quality
		public int                   antiAliasing;              // Anti - Aliasing

		// Anistropic Filtering
		public AnisotropicFiltering  anisotropicFiltering  = AnisotropicFiltering.Enable;

		// Shadow Properties
		public float                 shadowDistance;
		public ShadowProjection      shadowProjection;
		public int                   shadowCascades;

		// Vegetation properties
		public bool                  softVegetation;
		public int                   particleRaycastBudget = 1024;             // ParticleRaycastBudget		 - The maximum number of raycast that can be issued per frame for collisions
		public int                   vSyncCount;          // 0/1/2		 - The VSync Count to synchronize game's frame rate with display's refresh rate
		public int                   maxQueuedFrames;     // 0 - 7		 - How many frames can the Display queue up

		public BlendWeights          blendWeights          = BlendWeights.OneBone;   // 1 bone / 2 bones / 4  bones
		public float                 lodBias               = 1.0f;    // If you are using the Level Of Detail system, this value scales the switching distance. Simply put, it is a multiplier of allowable error. LOD Bias at 2 allows LODs to be twice as likely.
		public int                   maxLODLevel           = 3;       // The maximum LOD level that the quality settings allow

		// Runtime resolution control render cameras
		public RenderTextureData[] renderTextures;
		public float               finalRenderSize;

		public QualityState terrainQuality;
		public string material_preset;
		public string ui_presset;

		/// <summary>
		/// Deep copy through a JSON round trip: only fields JsonUtility serializes carry over, so
		/// editing the clone leaves this profile untouched.
		/// </summary>
		public QualityProfile Clone()
		{
			string profileJson = JsonUtility.ToJson(this);
			return JsonUtility.FromJson<QualityProfile>(profileJson);
		}

		/// <summary>
		/// Pushes every field into the global QualitySettings and re-registers the render texture
		/// descriptions, so the last profile applied wins for the whole game.
		/// </summary>
		public void Apply()
		{
			QualitySettings.pixelLightCount = pixelLightCount;

			// Unity's texture limit drops one mip level per step, so 0 is full resolution and each
			// higher value halves the texture size.
			QualitySettings.masterTextureLimit = textureQuality;

			QualitySettings.antiAliasing = antiAliasing;

			QualitySettings.shadowDistance = shadowDistance;

			QualitySettings.shadowProjection = shadowProjection;

			QualitySettings.shadowCascades = shadowCascades;

			QualitySettings.softVegetation = softVegetation;

			QualitySettings.vSyncCount = vSyncCount;

			QualitySettings.anisotropicFiltering = anisotropicFiltering;

			QualitySettings.maxQueuedFrames = maxQueuedFrames;

			QualitySettings.particleRaycastBudget = particleRaycastBudget;

			QualitySettings.blendWeights = blendWeights;

			QualitySettings.lodBias = lodBias;

			QualitySettings.maximumLODLevel = maxLODLevel;

			// Only the factory's descriptions are replaced here; textures the controller already
			// cached are kept until it is Reset.
			RenderTextureFactory.RegisterTextures(renderTextures);

			DebugExtension.Log("Hello : QualityProfile : " + id + " Was Applied !!!");
		}

		/// <summary>
		/// Maps a 0..1 fraction to 0, 2, 4 or 8. Bands are tested in order, so 0.45 matches the
		/// second branch and yields 2. Values outside 0..1, such as 1.2 or -0.1, fall through to 0.
		/// </summary>
		public static int PercentToTextureQuality(float value)
		{
			if( value <= 1.0f && value >= 0.8f)
			{
				//1
				return 0;
			}
			else if( value < 0.8f && value >= 0.4f)
			{
				//2
				return 2;
			}
			else if( value < 0.5f && value >= 0.2f)
			{
				//4
				return 4;
			}
			else if( value >= 0.0f && value <= 0.2f)
			{
				//8
				return 8;
			}

			return 0;
		}

		/// <summary>
		/// Maps 0, 2, 4 or 8 back to a fraction, for example 4 gives 0.25. Any other value gives
		/// 1.0.
		/// </summary>
		public static float TextureQualityToPercent(int quality)
		{
			if(quality == 0)
			{
				return 1.0f;
			}
			else if(quality == 2)
			{
				return 0.5f;
			}
			else if(quality == 4)
			{
				return 0.25f;
			}
			else if(quality == 8)
			{
				return 0.0f;
			}

			return 1.0f;
		}
	}
}
