/*
 * Caches one render texture per id and creates missing ones through RenderTextureFactory, so every
 * caller asking for an id shares the same texture. Reset empties the cache, so later requests
 * build new textures.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Utils.Quality
{
	public class RenderTexturesController : SingletonMonoBehaviour<RenderTexturesController>
	{
		Dictionary<string, RenderTexture> _textures = new Dictionary<string, RenderTexture>();

		public RenderTexture GetById(string textureId)
		{
			if(_textures.ContainsKey(textureId))
			{
				return _textures[textureId];
			}

			RenderTexture texture = RenderTextureFactory.Create(textureId);
			_textures.Add(textureId, texture);

			return texture;
		}

		public void Reset()
		{
			_textures.Clear();
		}
	}
}
