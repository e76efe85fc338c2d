/*
 * Sets up a minimap camera over the extended terrain bounds, turned by a given yaw, and switches
 * it between three saved setups: screen, terrain texture and alternative texture. Init places the
 * rig at the map centre, scales the MinimapTerrain child to the rotated map footprint and builds
 * the saved states. Init must therefore run before Update or SwitchRenderTarget. On the first
 * Update while enabled, the camera renders once into the terrain texture with fog-of-war
 * projection off, then returns to its previous target.
 */
using UnityEngine;
using System.Collections.Generic;

public class MinimapCameraController : MonoBehaviour
{
	public RenderTexture textureToDrawTerrainIn;
	public LayerMask[] layersToPrerender;
	public RenderTexture alternativeTargetTexture;
	
	GameObject minimapTerrain;
	MinimapFrustrumProjection frustrumProjection;
	public float minHeight = 100.0f;
	
	public enum RenderTarget
	{
		Screen,
		TerrainTexture,
		AlternateTexture
	}
	
	/// <summary>
	/// Snapshot of the camera settings that differ per target. Apply writes them back and enables
	/// the camera only when the minimap is enabled and the rect overlaps the screen.
	/// </summary>
	class RenderTargetState
	{
		public RenderTexture target;
		public Rect rect;
		public LayerMask cullingMask;
		public float orthographicSize;
		public float aspect;
		
		public RenderTargetState()
		{
			SetDefault();
		}
		
		public void SetDefault()
		{
			target = null;
			rect = new Rect(0, 0, 1, 1);
			cullingMask = LayerMask.NameToLayer("Everything");
			orthographicSize = 100f;
			aspect = 1f;
		}
		
		public void SetFromCurrent(MinimapCameraController cameraController)
		{
			Camera camera = cameraController.GetComponent<Camera>();
			target = camera.targetTexture;
			rect = camera.rect;
			cullingMask = camera.cullingMask;
			orthographicSize = camera.orthographicSize;
			aspect = camera.aspect;
		}
		
		public void Apply(MinimapCameraController cameraController)
		{
			Camera camera = cameraController.GetComponent<Camera>();
			camera.targetTexture = target;
			camera.rect = rect;
			camera.cullingMask = cullingMask;
			camera.orthographicSize = orthographicSize;
			camera.aspect = aspect;
			camera.enabled = cameraController.cameraEnabled && cameraController.CheckIfRectVisible(rect);
		}
	}
		
	Dictionary <RenderTarget, RenderTargetState> savedStates;
	
	RenderTarget currentTarget;
	
	bool firstRender;
	
	bool cameraEnabled = true;
	
	public void SetEnabled(bool enabled)
	{
		cameraEnabled = enabled;
		// The flag is kept so that later Apply and SetViewportRect calls respect it instead of
		// re-enabling the camera.
		GetComponent<Camera>().enabled = enabled;
	}
	
	Bounds mapBounds;
	float angle;
	
	public void Init(float in_angle)
	{
		angle = in_angle;
		firstRender = true;
		mapBounds = BattleControllers.GetTerrainController().GetExtendedTerrainBounds();
		PrepareRenderTargets(mapBounds);
		
		Transform parent = transform.parent;
		parent.position = mapBounds.center;
		
		// With a map height of 50 and minHeight 100, the camera sits 175 above the centre and the
		// bounds bottom is 200 below it. The far plane at 300 reaches minHeight past that bottom.
		transform.localPosition = new Vector3(0f, mapBounds.size.y * 1.5f + minHeight, 0);
		
		GetComponent<Camera>().farClipPlane = 2.0f * mapBounds.size.y + 2.0f * minHeight;
		
		// The yaw is applied only after the minimap terrain is measured, so its size is taken with
		// the rig unrotated.
		parent.transform.eulerAngles = Vector3.zero;
		
		Transform terrainMinimapTransform = parent.FindChild("MinimapTerrain");
		minimapTerrain = terrainMinimapTransform.gameObject;
		Bounds minimapTerrainBounds = BoundsCalculator.GetBounds(minimapTerrain);
				
		parent.transform.eulerAngles = new Vector3(0f, angle, 0f);
		
		Vector2 orthoBounds = GetOrtoBounds(mapBounds);
		
		
		// Lowers the minimap terrain to the bottom of the map bounds, half the map height below
		// the centre.
		minimapTerrain.transform.localPosition = new Vector3(0, -mapBounds.extents.y, 0);
		
		Vector3 minimapTerrainScale = minimapTerrain.transform.localScale;
		// Stretches the terrain to the rotated footprint. For example, a footprint 200 wide over a
		// terrain measured 10 wide gives an x scale of 20.
		minimapTerrainScale.x = orthoBounds.x / minimapTerrainBounds.size.x;
		minimapTerrainScale.z = orthoBounds.y / minimapTerrainBounds.size.z;
		minimapTerrain.transform.localScale = minimapTerrainScale;
		

		Transform frustrumTransform = parent.FindChild("MainCameraFrustrum");
		frustrumProjection = frustrumTransform.gameObject.GetComponent<MinimapFrustrumProjection>();
		
		frustrumProjection.init(minimapTerrain);
	}

	public void SwitchRenderTarget(RenderTarget target)
	{
		currentTarget = target;
		// savedStates is built by PrepareRenderTargets during Init, so switching before Init has
		// no state to apply.
		savedStates[currentTarget].Apply(this);
		if(currentTarget != RenderTarget.Screen)
		{
		// Texture targets are rendered once on demand here. The screen target renders normally
		// while enabled.
		GetComponent<Camera>().Render();
		}
	}
	
	void UpdateCurrentRenderTarget()
	{
		// Copies the live camera settings back into the current target's state so a later switch
		// back restores them.
		savedStates[currentTarget].SetFromCurrent(this);
	}
	
	/// <summary>
	/// Returns the width and depth of the map rectangle after rotating it by angle. Three half-size
	/// corners are rotated, and the largest absolute x and z are doubled. The fourth corner is the
	/// negation of the first, so it adds nothing. For example, a 100 by 50 map at 0 degrees gives
	/// 100 by 50, and at 90 degrees gives 50 by 100.
	/// </summary>
	private Vector2 GetOrtoBounds(Bounds mapBounds)
	{
		float angleRadians = Mathf.Deg2Rad * angle;
		
		Vector2 boundsVec = new Vector2();
		float halfX = mapBounds.size.x / 2.0f;
		float halfZ = mapBounds.size.z / 2.0f;

		Vector2[] orthoBoundsSquare = new Vector2[3];
		
		orthoBoundsSquare[0].x = Mathf.Abs(halfX * Mathf.Cos(angleRadians) - halfZ * Mathf.Sin(angleRadians)); 
		orthoBoundsSquare[0].y = Mathf.Abs(halfX * Mathf.Sin(angleRadians) + halfZ * Mathf.Cos(angleRadians)); 

		orthoBoundsSquare[1].x = Mathf.Abs(-halfX * Mathf.Cos(angleRadians) - halfZ * Mathf.Sin(angleRadians));
		orthoBoundsSquare[1].y = Mathf.Abs(-halfX * Mathf.Sin(angleRadians) + halfZ * Mathf.Cos(angleRadians));

		orthoBoundsSquare[2].x = Mathf.Abs(halfX * Mathf.Cos(angleRadians) - -halfZ * Mathf.Sin(angleRadians));
		orthoBoundsSquare[2].y = Mathf.Abs(halfX * Mathf.Sin(angleRadians) + -halfZ * Mathf.Cos(angleRadians));
 
		boundsVec = orthoBoundsSquare[0];
		for(int i = 1; i<3; i++)
		{
			if(orthoBoundsSquare[i].x > boundsVec.x)
			{
				boundsVec.x = orthoBoundsSquare[i].x;
			}
			
			if(orthoBoundsSquare[i].y > boundsVec.y)
			{
				boundsVec.y = orthoBoundsSquare[i].y;
			}
		}

		boundsVec.x *= 2.0f;
		boundsVec.y *= 2.0f;
		
		return boundsVec;
	}
	
	void PrepareRenderTargets(Bounds mapBounds)
	{
		Vector2 orthoBounds = GetOrtoBounds(mapBounds);
		
		currentTarget = RenderTarget.Screen;
		
		savedStates = new Dictionary<RenderTarget, RenderTargetState>();
		savedStates[RenderTarget.Screen] = new RenderTargetState();
		savedStates[RenderTarget.Screen].SetFromCurrent(this);
		// orthographicSize is half the view height, so it is half the rotated depth, and the
		// width-over-depth aspect makes the view width match. For example, a 100 by 50 footprint
		// gives size 25 and aspect 2.
		savedStates[RenderTarget.Screen].orthographicSize = orthoBounds.y / 2.0f;
		savedStates[RenderTarget.Screen].aspect = orthoBounds.x / orthoBounds.y;
		
		savedStates[RenderTarget.TerrainTexture] = new RenderTargetState();
		savedStates[RenderTarget.TerrainTexture].rect = new Rect(0, 0, 1, 1);
		LayerMask targetLayers = new LayerMask();
		targetLayers.value = 0;
		// ORs the configured layers together so the terrain pass draws only those layers.
		for(int i = 0; i<layersToPrerender.Length;i++)
		{
			targetLayers.value |= layersToPrerender[i];
		}
		savedStates[RenderTarget.TerrainTexture].cullingMask = targetLayers;
		savedStates[RenderTarget.TerrainTexture].orthographicSize = orthoBounds.y / 2.0f;
		savedStates[RenderTarget.TerrainTexture].aspect = orthoBounds.x / orthoBounds.y;
		savedStates[RenderTarget.TerrainTexture].target = textureToDrawTerrainIn;
		
		savedStates[RenderTarget.AlternateTexture] = new RenderTargetState();
		savedStates[RenderTarget.AlternateTexture].rect = new Rect(0, 0, 1, 1);
		// The alternative texture uses the same culling mask as the screen.
		savedStates[RenderTarget.AlternateTexture].cullingMask = savedStates[RenderTarget.Screen].cullingMask;
		savedStates[RenderTarget.AlternateTexture].orthographicSize = orthoBounds.y / 2.0f;
		savedStates[RenderTarget.AlternateTexture].aspect = orthoBounds.x / orthoBounds.y;
		savedStates[RenderTarget.AlternateTexture].target = alternativeTargetTexture;
		
		// Ends on the screen target, which applies the screen state immediately.
		SwitchRenderTarget(RenderTarget.Screen);
	}
	
	public void SetViewportRect(Rect viewportRect)
	{
		GetComponent<Camera>().rect = viewportRect;
		UpdateCurrentRenderTarget();
		
		// A viewport wholly off screen, or only touching an edge, turns the camera off even when
		// the minimap is enabled.
		GetComponent<Camera>().enabled = cameraEnabled && CheckIfRectVisible(viewportRect);
	}
	
	private bool CheckIfRectVisible(Rect rect)
	{
		return rect.xMin < 1f && rect.yMin < 1f && rect.xMax > 0f && rect.yMax > 0f;
	}
	
	void Update()
	{
		if(firstRender)
		{
			// While the camera is disabled the prerender is postponed and retried on each frame,
			// because firstRender stays set.
			if(!cameraEnabled) return;
			
			RenderTarget oldTarget = currentTarget;
			
			// Fog-of-war projection is off only around the terrain render, so the prerendered
			// texture is drawn without it.
			BattleControllers.GetTerrainController().SwitchFowProjection(false);
			SwitchRenderTarget(RenderTarget.TerrainTexture);
			BattleControllers.GetTerrainController().SwitchFowProjection(true);
			
			SwitchRenderTarget (oldTarget);
			firstRender = false;
		}
	}
	
	
}
