/*
 * Keeps the render texture descriptions that QualityProfile.Apply registers and builds textures
 * from them by id.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Utils.Quality
{
	public static class RenderTextureFactory
	{
		public const int RENDER_TEXTURE_FALLBACK_SIZE = 2048;

		private static RenderTextureData[] _renderTextures;

		public static void RegisterTextures(RenderTextureData[] textures)
		{
			foreach (RenderTextureData rt in textures)
			{
				DebugExtension.Log(string.Format("Render Texture Data Was Registred | ID : {0}", rt.id));
			}
			_renderTextures = textures;
		}

		public static RenderTexture Create(string textureId)
		{
			if(_renderTextures == null)
			{
				DebugExtension.Log("Render Textures Not Registered");
				// With no registered data, a 2048x2048 texture with no depth buffer is returned.
				return new RenderTexture(RENDER_TEXTURE_FALLBACK_SIZE, RENDER_TEXTURE_FALLBACK_SIZE, 0);
			}

			// Single throws when no entry, or more than one entry, has this id.
			return _renderTextures.Single((rt) => rt.id == textureId).Create();
		}
	}
}
