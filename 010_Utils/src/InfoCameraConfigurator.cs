/*
 * Sets this GameObject's Camera render target and does nothing when there is no Camera.
 */
using UnityEngine;

public class InfoCameraConfigurator : MonoBehaviour
{
	public void Configure(RenderTexture targetTexture)
	{
		Camera cam = GetComponent<Camera> ();
		if(cam != null)
		{
			cam.targetTexture = targetTexture;
		}
	}
}
