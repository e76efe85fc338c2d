/*
 * Shows a render texture through the RawImage on this object and caches the component on first
 * use. GetTargetTexture returns null for any texture that is not a RenderTexture.
 */
using UnityEngine.UI;
using UnityEngine;

public class RenderTargetController : SingletonMonoBehaviour<RenderTargetController>
{
	RawImage raw;

	RawImage Raw
	{
		get
		{
			if(raw == null)
				raw = GetComponent<RawImage>();

			return raw;
		}
	}

	public void SetTargetTexture(RenderTexture targetRT)
	{
		Raw.texture = targetRT;
	}

	public RenderTexture GetTargetTexture()
	{
		return Raw.texture as RenderTexture;
	}
}
