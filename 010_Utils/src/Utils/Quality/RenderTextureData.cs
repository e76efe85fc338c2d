/*
 * Serializable description of one render texture; Create builds a RenderTexture from these
 * settings with mipmap generation turned off.
 */
using System;
using UnityEngine;

namespace Utils.Quality
{
	[Serializable]
	public class RenderTextureData
	{
		/// <summary>
		/// Each key string equals the name of the matching field below.
		/// </summary>
		public static class PropertyNames
		{
			public const string RenderTextureId = "id";
			public const string RenderTextureWidth = "width";
			public const string RenderTextureHeight = "height";
			public const string RenderTextureDepth = "depth";
			public const string RenderTextureAntiAliasing = "antiAliasing";
			public const string RenderTextureFilteringMode = "filterMode";
			public const string RenderTextureWrapMode = "wrapMode";
			public const string RenderTextureAnisotropicLevel = "anisotropicLevel";
		}

		public string id = "New Render Texture";
		public int width = 2048;
		public int height = 2048;
		public int depth = 24;
		public int antiAliasing;
		public FilterMode filterMode;
		public TextureWrapMode wrapMode = TextureWrapMode.Clamp;
		public int anisotropicLevel = 1;

		public RenderTexture Create()
		{
			// The constructor only describes the texture, and Unity allocates it on first use or
			// on an explicit Create call, so the settings below are applied before allocation.
			RenderTexture texture = new RenderTexture(width, height, depth);
			texture.name = id;
			texture.antiAliasing = antiAliasing;
			texture.filterMode = filterMode;
			texture.generateMips = false;
			texture.wrapMode = wrapMode;
			texture.anisoLevel = anisotropicLevel;
			return texture;
		}
	}
}
