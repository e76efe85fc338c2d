/*
 * Renders the main camera and any registered extra cameras into an off-screen texture scaled down
 * from the screen size, which the RenderTargetController image and any child info camera receive.
 * At scale 1.0 the main camera renders straight to the screen. Start reads the scale from
 * QualityController and calls SetResolution, which sets Width and Height and rebuilds the texture
 * through ReleaseRT and then AssignRT. When the scale is not 1.0, resuming the app or pressing R
 * rebuilds the texture at the end of the frame.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class RenderResolutionController : SingletonMonoBehaviour<RenderResolutionController>
{
	Camera mainCamera;
	Camera SecondCameraForEffects;
	List<Camera> otherCameras = new List<Camera>();

	bool fullResolution;

	InfoCameraConfigurator infoConfigurator;

	Camera MainCamera
	{
		get
		{
			if(mainCamera == null)
				mainCamera = GetComponent<Camera>();

			return mainCamera;
		}
	}

	RenderTexture targetRT;

	RenderTexture TargetRT
	{
		get
		{
			// The field is null after ReleaseRT, so the next read builds a texture at the current
			// Width, Height and Depth.
			if(targetRT == null)
				targetRT = new RenderTexture(Width, Height, Depth);

			return targetRT;
		}

		set
		{
			targetRT = value;
		}
	}

	public int Width
	{
		get; private set;
	}

	public int Height
	{
		get; private set;
	}

	public int Depth
	{
		get; private set;
	}

	void Start()
	{
		Depth = 24;

		infoConfigurator = gameObject.GetComponentInChildren<InfoCameraConfigurator>();

		SetResolution(Utils.Quality.QualityController.Instance.GetFinalRenderSize());
	}

	public void AssignRT()
	{
		TargetRT.Create();
		MainCamera.targetTexture = TargetRT;

		// At full resolution the extra cameras keep their own targets.
		if(!fullResolution)
		foreach(Camera otherCamera in otherCameras)
		{
			otherCamera.targetTexture = TargetRT;
		}

		RenderTargetController.Instance.SetTargetTexture(TargetRT);

		if(infoConfigurator)
		{
			infoConfigurator.Configure(TargetRT);
		}
	}

	public void AddOtherCamera(Camera camera)
	{
		otherCameras.Add(camera);

		if(!fullResolution)
		camera.targetTexture = TargetRT;
	}

	public void RemoveOtherCamera(Camera camera)
	{
		otherCameras.Remove(camera);
	}

	public void ReleaseRT()
	{
		MainCamera.targetTexture = null;
		RenderTargetController.Instance.SetTargetTexture(null);

		foreach(Camera otherCamera in otherCameras)
		{
			otherCamera.targetTexture = null;
		}

		// Release frees the texture's GPU memory, and nulling the field makes AssignRT build a
		// fresh texture at the new size.
		TargetRT.Release();
		TargetRT = null;

		if(infoConfigurator)
		{
			infoConfigurator.Configure(null);
		}
	}

	IEnumerator DelayedRestore()
	{
		yield return new WaitForEndOfFrame();
		ReleaseRT();
		AssignRT();
	}

	void OnApplicationPause (bool state) 
	{
		if(Utils.Quality.QualityController.Instance.GetFinalRenderSize() != 1.0f)
		{
			if(!state)
			{
				// The coroutine is started by method name, so renaming DelayedRestore breaks this
				// call.
				StartCoroutine("DelayedRestore");
			}
		}
	}

	void Update () 
	{
		if (Input.GetKeyDown(KeyCode.R)) 
		{
			OnApplicationPause (false);
		}
	}

	public void SetResolution(float value)
	{
		if(value != 1.0f)
		{
			fullResolution = false;
			RenderTargetController.Instance.gameObject.SetActive(true);

			// For example, a 1920x1080 screen at a scale of 0.5 gives a 960x540 texture.
			Width = (int)(Screen.width * value);
			Height = (int)(Screen.height * value);

			ReleaseRT();
			AssignRT();
		}
		else
		{
			fullResolution = true;
			MainCamera.targetTexture = null;
			RenderTargetController.Instance.gameObject.SetActive(false);
		}
	}
}
