using UnityEngine;
using System.Collections.Generic;
using Utils.Quality;

/// <summary>
/// Controlling all new trails
/// </summary>
public class TrailController : MonoBehaviour
{
	private const float TRAIL_CAMERA_SHIFT = 100f;
	
	/// <summary>
	/// All type trails
	/// </summary>
	public enum TrailType
	{
		/// <summary>
		/// Trail from moving Unit
		/// </summary>
		UnitTrail,

		/// <summary>
		/// Trail from dead devices
		/// </summary>
		DeathTrail,
		
		/// <summary>
		/// Trail from shadow devices
		/// </summary>
		ShadowTrail,

		/// <summary>
		/// There are only 3 types of trails created in Unity
		/// </summary>
		TrailsTypeCnt
	}

	[SerializeField]
	private Camera trailCamera;

	/// <summary>
	/// Array of free shapes which participate in trails
	/// </summary>
	private Dictionary<TrailType, List<ShapeTrail>> freeShapes;

	/// <summary>
	/// Array of shapes which participate in trails in progress
	/// </summary>
	private Dictionary<TrailType, List<ShapeTrail>> inProgressShapes;

	/// <summary>
	/// Array of registered Prefabs in memory
	/// </summary>
	private Dictionary<string, GameObject> registeredPrefabs;

	/// <summary>
	/// Pointer to Camera for trails depicting
	/// </summary>
	private Camera myCamera;

	private TerrainController terrainController;

	private Vector2 loPoint;
	private Vector2 hiPoint;
	private Vector2 myCenter;

	private Mesh myMesh;

	private bool isWorked;

	private void Awake()
	{
		// Decided once at Awake; with low effects quality no pools are created and the public
		// methods do nothing.
		isWorked = (SingletonMonoBehaviour<QualityController>.Instance.GetEffectsQuality() > QualityState.Low);
	}
	
	/// <summary>
	/// Initialize all Lists
	/// </summary>
	public void Init(TerrainController _terrainController)
	{
		if (isWorked) {

			freeShapes = new Dictionary<TrailType, List<ShapeTrail>>();
			inProgressShapes = new Dictionary<TrailType, List<ShapeTrail>>();

			registeredPrefabs = new Dictionary<string, GameObject>();
			terrainController = _terrainController;
			Bounds calcBounds = BattleControllers.GetTerrainController().GetExtendedTerrainBounds();

			myCamera = GetComponentInChildren<Camera>();
			if (myCamera != null) {
				// The camera sits 100 units above the top of the extended terrain bounds, so it
				// sees down to the bottom of the bounds plus one unit.
				gameObject.transform.position = new Vector3( calcBounds.center.x, calcBounds.center.y + calcBounds.extents.y + TRAIL_CAMERA_SHIFT, calcBounds.center.z );
				// The orthographic view covers the bounds exactly: height from Z size, width from
				// the aspect of X to Z.
				myCamera.orthographicSize = calcBounds.size.z / 2f;
				myCamera.aspect = calcBounds.size.x / calcBounds.size.z;
				myCamera.farClipPlane = calcBounds.size.y + TRAIL_CAMERA_SHIFT + 1f;
			}

			GameObject terrainGO = terrainController.GetTerrainVolumeGO();
			if (terrainGO != null) {
				MeshRenderer mr = terrainGO.GetComponent<MeshRenderer>();
				if (mr != null) {
					// Uses myCamera even if no camera child was found above.
					mr.material.SetTexture( "_Trails", myCamera.targetTexture );
				}
			}

			// Every type gets both lists, even if its prefab is missing, so lookups by type always
			// succeed.
			for (TrailType idx = TrailType.UnitTrail; idx < TrailType.TrailsTypeCnt; idx++) {
				List<ShapeTrail> tmpList = new List<ShapeTrail>();
				freeShapes.Add( idx, tmpList );

				tmpList = new List<ShapeTrail>();
				inProgressShapes.Add( idx, tmpList );

				string prefabName = GetPrefabName( idx );
				GameObject template = Resources.Load( prefabName ) as GameObject;
				if (template != null) {
					// Pools are sized once from GameOptions and never grow; all shapes start
					// hidden under this controller.
					int cnt = GetCountLimit( idx );
					for (int i = 0; i < cnt; i++) {
						GameObject newShape = GameObject.Instantiate( template );
						if (newShape != null) {
							newShape.name = prefabName;

							ShapeTrail shape = newShape.GetComponent<ShapeTrail>();
							if (shape != null) {
								shape.transform.parent = gameObject.transform;
								shape.SetVisible( false );

								shape.Init( this );

								freeShapes[idx].Add( shape );
							} else {
								DebugExtension.LogError( "ShapeTrail not created!" );
							}
						}
					}
				}
			}
		} else {
			// Low quality: the trail camera is turned off so nothing renders into the texture.
			trailCamera.gameObject.SetActive( false );
		}
	}

	/// <summary>
	/// Return GameObject by prefab name.
	/// For shifting
	/// </summary>
	/// <returns></returns>
	public GameObject GetPrefabByName(string Name)
	{
		GameObject prefab = null;
		if (!registeredPrefabs.TryGetValue(Name, out prefab)) {
			prefab = Resources.Load(Name) as GameObject;
			if (prefab != null) {
				registeredPrefabs.Add(Name, prefab);
			}
		}
		return prefab;
	}

	/// <summary>
	/// Shift trail by LifeTime (oldest object is recreating)
	/// </summary>
	private void TryShift(TrailType trailType)
	{
		// Only death trails reuse the oldest live shape when the pool is empty; other types just
		// fail to capture.
		switch (trailType) {
			case TrailType.DeathTrail:
				List<ShapeTrail> inProgressList = null;
				List<ShapeTrail> freeList = null;
				if (freeShapes.TryGetValue( trailType, out freeList ) && inProgressShapes.TryGetValue( trailType, out inProgressList ) && inProgressList.Count > 0) {
					ShapeTrail oldestTrail = inProgressList[0];
					freeList.Add( oldestTrail );
					inProgressList.Remove( oldestTrail );
				}
				break;
		}
	}

	/// <summary>
	/// Capture trail with new coordinates from @<dependentObject> trail.
	/// After capturing trail will be visible
	/// @<newPosition> will be apply to new trail object
	/// @<rotations> will be apply to new trail object
	/// </summary>
	public bool CaptureTrail(TrailType trailType, ObvoNexGameObject dependentObject, UnitTrail sourceTrail, Vector3? newPosition = null, Quaternion? rotations = null)
	{
		bool result = false;
		if (isWorked) {
			List<ShapeTrail> freeList = null;
			List<ShapeTrail> inProgressList = null;
			if (freeShapes.TryGetValue( trailType, out freeList ) && inProgressShapes.TryGetValue( trailType, out inProgressList ) && freeList != null && inProgressList != null) {
				if (freeList.Count == 0) {
					TryShift( trailType );
				}

				if (freeList.Count > 0) {
					ShapeTrail tmpTrail = freeList[freeList.Count - 1];
					inProgressList.Add( tmpTrail );
					freeList.Remove( tmpTrail );

					tmpTrail.SetDepend( dependentObject );
					tmpTrail.SetSourceTrail( sourceTrail );
					if (newPosition != null) {
						tmpTrail.SetPosition( newPosition.Value );
					}
					if (rotations != null) {
						tmpTrail.SetRotations( rotations.Value );
					}
					tmpTrail.StartWorking();
					result = true;
				}
			}
		}

		return result;
	}

	/// <summary>
	/// Update orientation for @<dependentObject> trail object
	/// @<newPosition> will be apply to new trail object
	/// @<rotations> will be apply to new trail object
	/// </summary>
	public bool UpdateOrientation(TrailType trailType, ObvoNexGameObject dependentObject, UnitTrail unitTrail, Vector3? newPosition = null, Quaternion? rotations = null)
	{
		bool result = false;
		List<ShapeTrail> tmpList = null;
		if (inProgressShapes.TryGetValue( trailType, out tmpList ) && tmpList != null) {
			foreach (ShapeTrail trail in tmpList) {
				if (trail.GetDepend() == dependentObject && trail.GetSourceTrail() == unitTrail && !trail.IsAbandoned()) {
					if (newPosition != null) {
						trail.SetPosition( newPosition.Value );
					}
					if (rotations != null) {
						trail.SetRotations( rotations.Value );
					}
					result = true;
					break;
				}
			}
		}

		return result;
	}

	/// <summary>
	/// Release all trail objects
	/// </summary>
	public void AbandonTrail(TrailType trailType, ObvoNexGameObject dependentObject)
	{
		if (isWorked) {
			List<ShapeTrail> tmpList = null;
			if (inProgressShapes.TryGetValue( trailType, out tmpList ) && tmpList != null) {
				foreach (ShapeTrail trail in tmpList) {
					if (trail.GetDepend() == dependentObject) {
						trail.Abandon();
					}
				}
			}
		}
	}

	/// <summary>
	/// Fixed update.
	/// Collect outdated objects
	/// </summary>
	private void FixedUpdate()
	{
		OutdatedCollector();
	}

	/// <summary>
	/// Shift outdated or suspended trail shapes from inProgressShapes to freeShapes
	/// </summary>
	private void OutdatedCollector()
	{
		if (isWorked) {
			// Iterates a copy of each list because removal happens during the loop.
			foreach (KeyValuePair<TrailType, List<ShapeTrail>> pair in inProgressShapes) {
				List<ShapeTrail> inPrListTrail = pair.Value;
				List<ShapeTrail> freeListTrail = null;
				freeShapes.TryGetValue( pair.Key, out freeListTrail );

				if (freeListTrail != null) {
					ShapeTrail[] tmpArray = inPrListTrail.ToArray();
					foreach (ShapeTrail trail in tmpArray) {
						if (trail.CanRelease()) {
							freeListTrail.Add( trail );
							inPrListTrail.Remove( trail );
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Get prefab name by TrailType
	/// </summary>
	private string GetPrefabName(TrailType trailType)
	{
		// Unknown types yield an empty name and a limit of zero.
		string result = string.Empty;

		switch (trailType) {
			case TrailType.UnitTrail:
				result = "UnitTrail";
				break;

			case TrailType.DeathTrail:
				result = "DeathTrail";
				break;
				
			case TrailType.ShadowTrail:
				result = "ShadowTrail";
				break;
		}

		return result;
	}

	/// <summary>
	/// Get limit objects by TrailType
	/// </summary>
	private int GetCountLimit(TrailType trailType)
	{
		int result = 0;

		switch (trailType) {
			case TrailType.UnitTrail:
				result = GameOptions.GetInstance().maxUnitTrails;
				break;

			case TrailType.DeathTrail:
				result = GameOptions.GetInstance().maxUnitDeathTrails;
				break;

			case TrailType.ShadowTrail:
				result = GameOptions.GetInstance().maxUnitShadowTrails;
				break;
		}

		return result;
	}
}
