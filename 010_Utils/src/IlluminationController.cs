/*
 * When effects quality is above VeryLow, builds an illumination rig. It instantiates the
 * Illumination prefab, fits its camera over the extended terrain bounds, sets the
 * IlluminationRenderer replacement shader and places the rig in the game world.
 */
using System;
using UnityEngine;
using Utils.Quality;

public class IlluminationController
{
	private const float	CAMERA_SHIFT = 100f;
	
	public IlluminationController ()
	{
	}

	public void Init ()
	{
		if (SingletonMonoBehaviour<QualityController>.Instance.GetEffectsQuality () > QualityState.VeryLow)
		{
			UnityEngine.Object rendererTemplate = Resources.Load ("Illumination");
			GameObject illuminationRoot = UnityEngine.Object.Instantiate (rendererTemplate) as GameObject;
			
			illuminationRoot.name = "Illumination";
			
			InitCamera (illuminationRoot);
			
			GameWorld world = GameWorld.GetInstance ();

			world.PlaceObject (illuminationRoot, null);
		}
	}
	
	private void InitCamera (GameObject root)
	{
		Camera camera = root.GetComponentInChildren<Camera> ();
		
		Bounds         extendedWorldBounds = BattleControllers.GetTerrainController ().GetExtendedTerrainBounds ();
		
		Vector3 p;
		
		p = new Vector3 ();
		
		p.x = extendedWorldBounds.center.x;
		// The far plane reaches the bottom of the bounds plus 1. Example: center.y 0 and size.y 20
		// put the camera at 120, with the far plane at 131 and the bottom at −10.
		p.y = extendedWorldBounds.center.y + extendedWorldBounds.size.y + CAMERA_SHIFT;
		p.z = extendedWorldBounds.center.z;
								
		camera.transform.position = p;
		camera.farClipPlane = 1.5f * extendedWorldBounds.size.y + CAMERA_SHIFT + 1;
		// The view spans the full x-by-z footprint; for example, 200 by 100 gives size 50 and
		// aspect 2.
		camera.orthographicSize = extendedWorldBounds.size.z / 2;
		camera.aspect = extendedWorldBounds.size.x / extendedWorldBounds.size.z;
		
		Shader shader = Resources.Load<Shader> ("IlluminationRenderer");
		
		// A null tag makes every object render with the replacement shader.
		camera.SetReplacementShader (shader, null);
	}

	public void Deinit ()
	{
	}
}
