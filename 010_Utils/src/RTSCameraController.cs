/*
 * Drives an RTS camera that pans with kinetic decay, rotates about world Y and zooms. After each
 * move, the ground point at the view centre is checked against four side planes built from the
 * terrain's surface bounds, and the move is corrected or undone. CallFixedUpdate computes a target
 * height that keeps a fixed gap above the ground under the view centre. Update eases toward that
 * height, applies kinetic panning and refreshes the frustum planes. Rays go through a child
 * "compuningCamera" when one exists, otherwise through the main camera. Box and point selection
 * are forwarded to the UnitsSelector passed to Init.
 */
using System;
using UnityEngine;

[RequireComponent (typeof(Camera))]

public class RTSCameraController : MonoBehaviour
{
	private Plane basePlane;
	private Collider worldCollider;
	private Collider terrainCollider;
	private Plane[] baseRestrictionPlanes;
	/// <summary>
	/// This is the gap between the camera and the ground under the view centre that is being kept.
	/// It is captured on the first height calculation and again on every zoom.
	/// </summary>
	private float minCameraHeight = Single.NegativeInfinity;
	/// <summary>
	/// This is the world y that UpdateCameraVerticalPosition eases the camera toward.
	/// </summary>
	private float targetCameraHeight = Single.NegativeInfinity;
	
	private Camera mainCamera;
	private Camera computingCamera;
	private Vector3 translVector;
	private float translSpeed;
	
	private bool isKineticEnabled;
	/// <summary>
	/// Accumulated zoom distance, clamped to the ZoomMinDistance and ZoomMaxDistance values from
	/// GameOptions.
	/// </summary>
	private float zoomOffset;
	private bool verticalPositioningIsInited;
	
	private UnitsSelector unitsSelector;
	
	private Vector3 fixedSelCornerPosScreen;
	private Vector3 movingSelCornerPosScreen;
	
	/// <summary>
	/// This value works as a per-second decay factor on the kinetic speed, not as an acceleration
	/// that is added.
	/// </summary>
	public float translationAcceleration = 10.0f;
	public float stopThreshold = 0.1f;
	public float verticalCameraSpeed = 20.0f;
	
	public Plane[] FrustrumPlanes {get; private set;}
	
	private Transform ownTf;

	public void Init(UnitsSelector us)
	{
		mainCamera = GetComponent<Camera>();
		
		Transform cameraTransform = gameObject.transform.FindChild("compuningCamera");
		if (cameraTransform)
		{
			computingCamera = cameraTransform.gameObject.GetComponent<Camera>();
		}
		
		zoomOffset = 0.0f;
		unitsSelector = us;
		verticalPositioningIsInited = false;
		
		ownTf = transform;
		translVector = new Vector3();
		
		translSpeed = 0.0f;
		isKineticEnabled = false;
		
		Bounds bounds = BattleControllers.GetTerrainController().GetSurfaceBounds();
		// Flat bounds get one unit added to their top, so the box has height for the side planes.
		if (MathUtils.CheckHighPrecision(bounds.size.y) == 0.0f)
		{
			Vector3 boundsMin = bounds.min;
			Vector3 boundsMax = bounds.max;
			boundsMax.y ++;
			bounds.SetMinMax(boundsMin, boundsMax);
		}
		Vector3[] pts = BoundsCalculator.EnumerateBoundsPoints(bounds);
		
		// If the fifth corner still coincides with the first, the last four points are pushed one
		// unit along the normal of the first face.
		if (pts[4].Equals(pts[0]))
		{
			Vector3 planeNormal = Vector3.Cross((pts[1] - pts[0]), (pts[3] - pts[0]));
			planeNormal.Normalize();
			for (int i = 4; i < pts.Length; ++i)
			{
				pts[i] += planeNormal;
			}
		}
				
		// The base plane through the first three corners is the fallback ground when the world
		// collider is missing or not hit.
		basePlane = new Plane(pts[0], pts[1], pts[2]);
		worldCollider = BattleControllers.GetTerrainController().GetWorldCollider();
		terrainCollider = BattleControllers.GetTerrainController().GetTarrainCollider();
		
		baseRestrictionPlanes = new Plane[4];
		
		for (int i = 0; i < baseRestrictionPlanes.Length; ++i)
		{
			// Each side plane passes through an upper corner and two neighbouring base corners;
			// when i is 3 it wraps back to pts[0]. A point on a plane's positive side counts as
			// outside the bounds.
			baseRestrictionPlanes[i] = new Plane(pts[i+4], pts[i], pts[(i+1)%4]);
		}	

	}
	
	public Camera GetActualCamera()
	{		
		Camera camera = computingCamera;
		
		if(camera == null)
			camera = mainCamera;
		
		return camera;
	}
		
	private void Update()
	{
		if (!BattleControllers.IsInited())
			return;
		
		UpdateCameraKineticMovement();
		UpdateCameraVerticalPosition();
		UpdateFrustrumPlanes();
	}
	
	public void CallFixedUpdate()
	{		
		if (!BattleControllers.IsInited())
			return;
		
		CalculateCameraVerticalPosition();
	}
		
	private void setCameraKinetic(Vector3 delta)
	{
		// Speed is the drag distance per unscaled frame time. For example, 0.5 units over 0.02 s
		// gives 25 units/s.
		translSpeed = delta.magnitude / Time.unscaledDeltaTime;	
		delta.Normalize();
		translVector = delta;
	}
	
	private void UpdateCameraKineticMovement()
	{
		if (isKineticEnabled)
		{
			// The speed loses translationAcceleration × dt of itself each frame. With 10 and dt
			// 0.02 it drops 20%, from 25 to 20. If that factor exceeds 1, the speed is clamped to
			// 0.
			translSpeed -= translationAcceleration * Time.unscaledDeltaTime * translSpeed;
			if(translSpeed < 0)
			{
				translSpeed = 0;
			}
			
			Vector3 delta = translSpeed * Time.unscaledDeltaTime * translVector;
						
			doTranslateCamera(delta);
			
			// When the frame's x and z steps both fall below stopThreshold, the glide stops.
			if (Mathf.Abs(delta.x) < stopThreshold && Mathf.Abs(delta.z) < stopThreshold)
			{
				translSpeed = 0;
			}
		}
	}
	
	private void doTranslateCamera(Vector3 delta)
	{
		// The camera moves opposite to the ground delta, including its y component.
		Vector3 deltaYZero = -1 * delta;
		
		ownTf.Translate(deltaYZero, Space.World);

		Vector3 crossOut;
		// A non-zero correction pushes the view back inside the bounds. A zero correction means
		// the planes disagree, so the move is undone.
		if (!isFrustrumProjectionOk(out crossOut))
		{
			if (!crossOut.Equals(Vector3.zero))
			{
				ownTf.Translate(crossOut, Space.World);
			}
			else
			{
				ownTf.Translate(-1 * deltaYZero, Space.World);
			}
		}
	}
	
	private void doRotateCamera(float angle)
	{
		Vector3 pos = ownTf.position;
		// The rotation is applied with the position parked at the origin and then restored. If the
		// result cannot be corrected, the same steps rotate back by the same angle.
		ownTf.position = Vector3.zero;
		
		ownTf.Rotate(0, angle, 0, Space.World);
		
		ownTf.position = pos;
		
		Vector3 crossOut;
		if (!isFrustrumProjectionOk(out crossOut))
		{
			if (!crossOut.Equals(Vector3.zero))
			{
				ownTf.Translate(crossOut, Space.World);
			}
			else
			{
				ownTf.position = Vector3.zero;
				ownTf.Rotate(0, -angle, 0, Space.World);
				ownTf.position = pos;
			}
		}
	}
	
	private void doZoom(float zoomDelta)
	{
		// Capturing the gap before and after the move makes the zoomed distance the new height to
		// keep.
		CalculateCameraVerticalPosition(true);
		
		zoomOffset += zoomDelta;
		// Overshoot is removed from both values. For example, with max 50, offset 48 and delta 5,
		// the offset becomes 53, the overstep is −3, and the result is offset 50 and delta 2.
		if (zoomOffset > GameOptions.GetInstance().ZoomMaxDistance)
		{
			float zoomOversteps = GameOptions.GetInstance().ZoomMaxDistance -zoomOffset;
			zoomOffset += zoomOversteps;
			zoomDelta += zoomOversteps;
		}
		if (zoomOffset < GameOptions.GetInstance().ZoomMinDistance)
		{
			float zoomOversteps = GameOptions.GetInstance().ZoomMinDistance - zoomOffset;
			zoomOffset += zoomOversteps;
			zoomDelta += zoomOversteps;
		}
		
		Vector3 deltaYZoomed = ownTf.TransformDirection(Vector3.forward * zoomDelta);
		
		ownTf.Translate(deltaYZoomed, Space.World);

		Vector3 crossOut;
		if (!isFrustrumProjectionOk(out crossOut))
		{
			if (!crossOut.Equals(Vector3.zero))
			{
				ownTf.Translate(crossOut, Space.World);
			}
			else
			{
				ownTf.Translate(-1 * deltaYZoomed, Space.World);
			}
		}
		
		CalculateCameraVerticalPosition(true);
	}
	
	private bool isFrustrumProjectionOk(out Vector3 translateToCorrect)
	{
		Camera camera = GetActualCamera();
		Ray centerRay = camera.ViewportPointToRay(new Vector3(0.5f, 0.5f));
		
		Vector3 intersection;
		float distToIntersection = 0.0f;
		RaycastHit raycastHit;
		// The ground point under the view centre comes from the world collider if it is hit,
		// otherwise from the base plane.
		if (worldCollider != null && worldCollider.Raycast(centerRay, out raycastHit, Mathf.Infinity))
		{
			intersection = raycastHit.point;
		}
		else
		{
			basePlane.Raycast(centerRay, out distToIntersection);
			intersection = centerRay.GetPoint(distToIntersection);
		}
		
		bool isOk = true;
		translateToCorrect = new Vector3();
		
		// Each violated plane proposes moving back by −normal × distance, and each axis keeps the
		// larger magnitude. If two planes push opposite ways in x or z, the correction is zeroed
		// so callers undo the move. Any violation makes the result false.
		for (int i = 0; i < baseRestrictionPlanes.Length; ++i)
		{		
			if (baseRestrictionPlanes[i].GetSide(intersection))
			{
				isOk = false;
				float dist = baseRestrictionPlanes[i].GetDistanceToPoint (intersection);
				Vector3 delta = -1 * baseRestrictionPlanes[i].normal * dist;
				if (Mathf.Abs(translateToCorrect.x) > 0 && Mathf.Sign(translateToCorrect.x) != Mathf.Sign(delta.x))
				{
					translateToCorrect = Vector3.zero;
					break;
				}
				if (Mathf.Abs(translateToCorrect.x) < Mathf.Abs(delta.x))
				{
					translateToCorrect.x = delta.x;
				}
				if (Mathf.Abs(translateToCorrect.z) > 0 && Mathf.Sign(translateToCorrect.z) != Mathf.Sign(delta.z))
				{
					translateToCorrect = Vector3.zero;
					break;
				}
				if (Mathf.Abs(translateToCorrect.z) < Mathf.Abs(delta.z))
				{
					translateToCorrect.z = delta.z;
				}
			}
		}
		return isOk;
	}
	
	private Vector3 RaycastToWorld(Ray ray)
	{
		Vector3 intersection;
		float distToIntersection;
		RaycastHit raycastHit;
		if (worldCollider != null && worldCollider.Raycast(ray, out raycastHit, Mathf.Infinity))
		{
			intersection = raycastHit.point;
		}
		else
		{
			basePlane.Raycast(ray, out distToIntersection);
			intersection = ray.GetPoint(distToIntersection);
		}
		
		return intersection;
	}
	
	public Vector3 GetCameraTerrainFocusPosition()
	{
		Vector3 positionFocused = Vector3.zero;
        Vector3 viewportCenter = new Vector3(0.5f, 0.5f, 0);

        CalculatePositionOnGroundFromScreen(viewportCenter, out positionFocused);
		return positionFocused;
	}
	
	private void CalculateCameraVerticalPosition(bool resetVerticalPosition = false)
	{
		Camera camera = GetActualCamera();
		Ray centerRay = camera.ViewportPointToRay(new Vector3(0.5f, 0.5f));
		Vector3 intersection = RaycastToWorld(centerRay);		
		
		Vector3 cameraCurrentPosition = ownTf.position;
		if (!verticalPositioningIsInited || resetVerticalPosition)
		{
			verticalPositioningIsInited = true;
			minCameraHeight = cameraCurrentPosition.y - intersection.y;
		}
		
		// This is how far the current gap exceeds the kept one. For example, camera y 30, ground y
		// 5 and kept gap 20 give 5, so the target is y 25.
		float distHeightDiff = cameraCurrentPosition.y - intersection.y - minCameraHeight;
		
		Vector3 cameraTargetPosition = cameraCurrentPosition;
		cameraTargetPosition.y = cameraCurrentPosition.y - distHeightDiff;
		
		// The ray is cast again from the lowered origin to find the ground under the proposed
		// position.
		centerRay.origin = new Vector3(
			centerRay.origin.x, 
			centerRay.origin.y - distHeightDiff, 
			centerRay.origin.z);
		intersection = RaycastToWorld(centerRay);
		
		float distHeightDiffTarget = cameraTargetPosition.y - intersection.y - minCameraHeight;
		// The target is updated only when the error at the lowered position has the same sign as
		// the current error, or either error is zero; otherwise the previous target stays.
		if (distHeightDiffTarget * distHeightDiff >= 0)
		{
			targetCameraHeight = cameraCurrentPosition.y - distHeightDiff;
		}
	}
	
	public bool CalculatePositionOnGroundFromScreen(Vector3 screenPosition, out Vector3 worldPosition)
	{
		bool collisionDetected = false;
		worldPosition = Vector3.zero;

        Camera camera = GetActualCamera();

        // The input is treated as viewport coordinates (0–1), and only the terrain collider is
        // tested. On a miss the method returns false with a zero vector.
        Ray centerRay = camera.ViewportPointToRay(screenPosition);

        RaycastHit RaycastHit;
        if (terrainCollider != null && terrainCollider.Raycast(centerRay, out RaycastHit, Mathf.Infinity))
        {
            worldPosition = RaycastHit.point;
            collisionDetected = true;
        }
		
		return collisionDetected;
	}
	
	private void UpdateCameraVerticalPosition(bool animate = true)
	{
		// The method does nothing until a first height calculation has set the kept gap.
		if (!verticalPositioningIsInited)
		{
			return;
		}
		
		Vector3 cameraCurrentPosition = ownTf.position;
		
		float vDelta = targetCameraHeight - cameraCurrentPosition.y;
		// Animated steps move verticalCameraSpeed × scaled deltaTime toward the target, clipped so
		// they cannot overshoot. For example, speed 20 and dt 0.02 give 0.4; if only 0.1 remains,
		// the step is 0.1.
		float verticalMover = animate ? verticalCameraSpeed * Time.deltaTime * Mathf.Sign(vDelta) : vDelta;
		
		if (Mathf.Abs(vDelta) < Mathf.Abs(verticalMover))
		{
			verticalMover = vDelta;
		}
		
		cameraCurrentPosition.y += verticalMover;
		
		ownTf.position = cameraCurrentPosition;
	}
	
	public Vector3 getPointOnTerrain (Vector3 pointScreen)
	{
		Camera camera = GetActualCamera();
		// Takes pixel screen coordinates and falls back to the base plane when the world collider
		// misses.
		Ray centerRay = camera.ScreenPointToRay(pointScreen);
		
		Vector3 intersection;
		RaycastHit raycastHit;
		if (worldCollider != null && worldCollider.Raycast(centerRay, out raycastHit, Mathf.Infinity))
		{
			intersection = raycastHit.point;
		}
		else
		{
			float distToIntersection;
			basePlane.Raycast(centerRay, out distToIntersection);
			intersection = centerRay.GetPoint(distToIntersection);
		}
		
		return intersection;
	}
	
	public void enableKineticScrolling(bool enable)
	{
		isKineticEnabled = enable;
	}

	public void translateCamera(Vector3 destPointScreen, Vector3 sourcePointScreen)
	{
		Vector3 delta;
		Camera camera = GetActualCamera();
		
		if (worldCollider != null)
		{
		    delta = CameraUtils.getWorldDelta(camera, worldCollider, basePlane, destPointScreen, sourcePointScreen);
		}
		else
		{
		    delta = CameraUtils.getWorldDelta(camera, basePlane, destPointScreen, sourcePointScreen);
		}
		
		// The drag is stored as kinetic velocity first, so the glide can continue after input
		// ends.
		setCameraKinetic(delta);
		
		doTranslateCamera(delta);
	}
	
	public void rotateCamera(Vector3 destPointScreen, Vector3 sourcePointScreen)
	{
		Camera camera = GetActualCamera();
		Ray destRay = camera.ScreenPointToRay(destPointScreen);
		Ray sourceRay = camera.ScreenPointToRay(sourcePointScreen);
		
		Vector3 dir = ownTf.TransformDirection(Vector3.right);
		dir.Normalize();
		
		Vector3 sourceDir = sourceRay.direction;
		sourceDir.Normalize();
		
		Vector3 destDir = destRay.direction;
		destDir.Normalize();

		// Projecting both rays onto the camera's right axis gives the rotation direction; the
		// angle between the rays gives its size in degrees. Dragging further right gives a
		// negative angle.
		float sourceProjValue = Vector3.Dot(sourceDir, dir);
		float destProjValue = Vector3.Dot(destDir, dir);

		float angle = Vector3.Angle(sourceRay.direction, destRay.direction);

		if (destProjValue > sourceProjValue)
		{
			angle *= -1;
		}

		rotateCamera(angle);
	}
	
	public void rotateCamera(float yAngle)
	{		
		doRotateCamera(yAngle);
	}
	
	public void zoomCamera(float zoomDelta)
	{		
		doZoom(zoomDelta);
	}
	
	public void startSelection(Vector3 startPoint)
	{
		fixedSelCornerPosScreen = startPoint;
		// The selector is positioned with the camera when the drag begins, and the start corner
		// stays fixed.
		unitsSelector.PositionWithCamera(GetActualCamera());
	}
	
	public void processSelection(Vector3 currentPoint)
	{
		movingSelCornerPosScreen = currentPoint;
		
		unitsSelector.ConfigureRectWithScreenPoints(fixedSelCornerPosScreen, movingSelCornerPosScreen);
		// The rectangle is shown and used for selection only while the selector accepts it, for
		// example once the drag is large enough.
		if (unitsSelector.CanSelectWithRect())
		{
			unitsSelector.ShowRectangle(true);
			
			unitsSelector.SelectUnitsByRect(GetActualCamera());
		}
		else
		{
			unitsSelector.ShowRectangle(false);
		}
	}
	
	public bool stopSelection(bool include_destroyed_buildings = false)
	{
		bool result = false;
		unitsSelector.ShowRectangle(false);
		
		// A drag too small for a rectangle becomes a point selection at the start corner; the cast
		// to Vector2 drops z.
		if (!unitsSelector.CanSelectWithRect())
		{
			result = unitsSelector.SelectUnitByPoint((Vector2)fixedSelCornerPosScreen, include_destroyed_buildings);
		}
		
		return result;
	}
	
	public Plane GetBasePlane()
	{
		return basePlane;
	}
	
	public Collider GetWorldCollider()
	{
		return worldCollider;
	}
	
	public bool ReselectByTargetType(Vector3 InputPoint)
	{
		bool result = false;
		result = unitsSelector.ReselectByTargetType(InputPoint);				
		return result;
	}

	public ObvoNexGameObject GetSGOByHit(Vector3 InputPoint, bool fittingMode)
	{
		ObvoNexGameObject result = null;
		UnitsController unitsController = BattleControllers.GetUnitsController();
		if (unitsController != null)
		{
			result = unitsController.GetSGOByPoint(InputPoint, fittingMode);
		}
		return result;
	}	
	
	public bool InverSelectionOnPoint(Vector3 InputPoint)
	{
		return unitsSelector.InvertSelectionOnPoint(InputPoint);
	}

    public void MoveToPointOnTerrain(Vector3 destPoint)
    {
		Camera camera = GetActualCamera();
		Ray centerRay = camera.ViewportPointToRay(new Vector3(0.5f, 0.5f));
		
		// Measures the current distance along the view-centre ray to the ground.
		float distToIntersection;
		RaycastHit raycastHit;
		if (worldCollider != null && worldCollider.Raycast(centerRay, out raycastHit, Mathf.Infinity))
		{
			distToIntersection = Vector3.Distance(centerRay.origin, raycastHit.point);
		}
		else
		{
			basePlane.Raycast(centerRay, out distToIntersection);
		}
		
		// The ray is reversed from the destination and walked back by the same distance, so the
		// destination lands at the view centre.
		centerRay.direction = centerRay.direction * -1;
		centerRay.origin = destPoint;
		
		destPoint = centerRay.GetPoint(distToIntersection);
		
		gameObject.transform.position = destPoint;

        // The height is recalculated and applied at once without animation.
        CalculateCameraVerticalPosition(false);
        UpdateCameraVerticalPosition(false);

		Vector3 crossOut;
		// This applies only a non-zero correction; an unresolvable position is left as it is.
		if (!isFrustrumProjectionOk(out crossOut) && !crossOut.Equals(Vector3.zero))
		{
			ownTf.Translate(crossOut, Space.World);
		}
    }
	
	private void UpdateFrustrumPlanes()
	{
		Camera camera = GetActualCamera();
		
		// The planes are recomputed every frame from whichever camera is currently active.
		FrustrumPlanes = GeometryUtility.CalculateFrustumPlanes(camera);
	}	
}
