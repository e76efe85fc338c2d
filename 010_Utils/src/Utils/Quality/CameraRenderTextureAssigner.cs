/*
 * Points the camera on this object at a shared render texture that RenderTexturesController looks
 * up by id and builds on first request. ForceRestore repeats the lookup, so it picks up a rebuilt
 * texture after the controller's cache has been cleared.
 */
using UnityEngine;

namespace Utils.Quality
{
	[RequireComponent(typeof(Camera))]
	public class CameraRenderTextureAssigner : MonoBehaviour {

		[SerializeField]
		string renderTextureId;

		#region MONO

		void Start()
		{
			GetComponent<Camera>().targetTexture = SingletonMonoBehaviour<RenderTexturesController>.Instance.GetById(renderTextureId);
		}

		#endregion

		#region METHODS

		public Texture ForceRestore()
		{
			GetComponent<Camera>().targetTexture = SingletonMonoBehaviour<RenderTexturesController>.Instance.GetById(renderTextureId);
			return GetComponent<Camera>().targetTexture;
		}

		public string GetRenderTexture()
		{
			return renderTextureId;
		}

		#endregion
	}
}
