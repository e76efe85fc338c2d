/*
 * Spawns HUD card effects. ActivateEffect takes a pooled instance of meshEffectPrefab, parents it
 * here and passes the request to its HUDMeshAnimator along with the camera.
 */
using UnityEngine;

public class MeshEffectsController : MonoBehaviour
{
	[SerializeField]
	private GameObject meshEffectPrefab;

	[SerializeField]
	private Camera cam;

	private void Start()
	{
		GameObject worldCam = GameObject.Find("UICamera");
		// An object named UICamera, when found, replaces the serialized camera.
		if (worldCam != null)
			cam = worldCam.GetComponent<Camera>();
		ObjectPoolController.Preload(meshEffectPrefab);
	}

	public void ActivateEffect(CardDescription.HudEffect effectType, Vector3 Position, Vector2 size, float delay, Vector2 clipSize)
	{
		GameObject meshEffect = ObjectPoolController.Instantiate(meshEffectPrefab);
		meshEffect.transform.SetParent(this.gameObject.transform);
		meshEffect.GetComponent<HUDMeshAnimator>().ActivateEffect(cam, effectType, Position, size, delay,clipSize);
	}

	/// <summary>
	/// Registers the effect camera with the RenderResolutionController singleton.
	/// </summary>
	public void ConfigureVideoSettings()
	{
		SingletonMonoBehaviour<RenderResolutionController>.Instance.AddOtherCamera(cam);
	}
}
