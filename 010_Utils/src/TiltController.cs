/*
 * Tilts a unit's root transform to follow the terrain under it. Each update probes the terrain
 * below three footprint points to get a ground plane, rotates the root toward its normal, lifts
 * the root so no footprint point sinks below it, then turns it back to the unit's own heading.
 * SetOwner and SetComponents must run first.
 */
using System;
using UnityEngine;

public class TiltController
{
	/// <summary>
	/// Height added to a sample point before the downward terrain raycast.
	/// </summary>
	protected const float POINT_IN_SPACE_Y_CORRECTION = 100f;
	/// <summary>
	/// Degrees; smaller tilts are ignored by RotateTowardsPlaneNormal, and a ground plane within
	/// this of horizontal lets AlignWithPlane reset the root offset.
	/// </summary>
	protected const float ROTATION_TILT_THRESHOLD = 1f;
	protected const float POSITION_TILT_THRESHOLD = 0.01f;


	protected WeakReference ownerRef;
	protected DgoComponentsContainer ownerComponents;
	protected Ray probeRay;
	protected Bounds localBounds;


	private Vector3[] getPositionPlaneSourcePoints		= new Vector3[3];
	private Vector3[] getPositionPlaneHitPoints			= new Vector3[3];
	private Vector3[] alignWithPlaneSourcePoints			= new Vector3[5];


	public TiltController()
	{
		probeRay = new Ray( Vector3.zero, Vector3.down );
	}


	public void SetOwner( Unit owner )
	{
		ownerRef = new WeakReference( owner );
		// Keeps the collider's world-space size but zeroes the centre, so the bounds act as a
		// footprint around the unit's local origin.
		localBounds = owner.GetComponent<Collider>().bounds;
		localBounds.center = Vector3.zero;
	}


	public virtual void SetComponents( DgoComponentsContainer components )
	{
		ownerComponents = components;
	}


	protected Unit GetOwner() { return ownerRef.Target as Unit; }


	/// <summary>
	/// Casts straight down from 100 units above the point onto the terrain; a miss throws
	/// ArithmeticException, which GetPositionPlane catches.
	/// </summary>
	protected virtual Vector3 GetPointOnSurface( Vector3 pointInSpace )
	{
		Vector3				hitPoint;

		pointInSpace.y += POINT_IN_SPACE_Y_CORRECTION;

		TerrainController terrainController = BattleControllers.GetTerrainController();
		probeRay.origin = pointInSpace;
		RaycastHit hitResult;
		if (terrainController.Raycast( probeRay, out hitResult)) {
			hitPoint = hitResult.point;
		} else {
			Vector3 debugPoint = probeRay.origin;
			debugPoint.y = 0;
			Debug.DrawLine( probeRay.origin, debugPoint );
			throw new ArithmeticException( "Can not find unit position on terrain mesh: " + probeRay );
		}

		return hitPoint;
	}


	private Vector3 GetPointOnNavMesh( Vector3 pointInSpace )
	{
		int walkable = 1 << NavMesh.GetNavMeshLayerFromName( "Default" );

		NavMeshHit sampleHit;

		if (!NavMesh.SamplePosition( pointInSpace, out sampleHit, 10f, walkable )) {
			throw new ArithmeticException( "Can not find unit position on navmesh: " + pointInSpace );
		}

		return sampleHit.position;
	}


	public virtual void Update()
	{
		if (!ApplicationSettings.AllowUnitTilting)
			return;

		if (ownerComponents.rootTf == null)
			return;

		// Invisible units keep their last tilt here, whereas PreFixedUpdate runs the same steps
		// without this check.
		if (!GetOwner().IsVisible())
			return;

		Plane positionPlane = GetPositionPlane();
		RotateTowardsPlaneNormal(ref positionPlane);
		AlignWithPlane(ref positionPlane);
		CorrectRotationAroundY();
	}


	public virtual void PreFixedUpdate()
	{
		if (!ApplicationSettings.AllowUnitTilting)
			return;

		if (ownerComponents.rootTf == null)
			return;

		Plane positionPlane = GetPositionPlane();
		RotateTowardsPlaneNormal(ref positionPlane);
		AlignWithPlane(ref positionPlane);
		CorrectRotationAroundY();
	}


	public virtual void FixedUpdate()
	{
	}


	protected Plane GetPositionPlane()
	{
		// Calculate sample points on surface
		Vector3 min = localBounds.min;
		Vector3 max = localBounds.max;
		// Samples rear-left, front-centre and rear-right of the footprint at the unit's base
		// height.
		getPositionPlaneSourcePoints[0] = ownerComponents.ownTf.TransformPoint( new Vector3( min.x, 0f, min.z ) );
		getPositionPlaneSourcePoints[1] = ownerComponents.ownTf.TransformPoint( new Vector3( 0f, 0f, max.z ) );
		getPositionPlaneSourcePoints[2] = ownerComponents.ownTf.TransformPoint( new Vector3( max.x, 0f, min.z ) );

		Plane positionPlane;
		try {
			for (int hitPointIdx = 0; hitPointIdx < getPositionPlaneSourcePoints.Length; hitPointIdx++) {
				getPositionPlaneHitPoints[hitPointIdx] = GetPointOnSurface( getPositionPlaneSourcePoints[hitPointIdx] );
			}

			// Calculate surface normal
			positionPlane = new Plane( getPositionPlaneHitPoints[0], getPositionPlaneHitPoints[1], getPositionPlaneHitPoints[2] );
		} catch (ArithmeticException) {
			// If any probe misses, the plane through the root along its current up is used, so
			// RotateTowardsPlaneNormal sees a zero angle and leaves the tilt as is.
			positionPlane = GetCurrentPlane();
		}

		return positionPlane;
	}


	protected void RotateTowardsPlaneNormal( ref Plane positionPlane )
	{
		// The rotation is built from the normal in root-local space and applied in local space,
		// only when the tilt exceeds one degree.
		Vector3 normal = ownerComponents.rootTf.InverseTransformDirection( positionPlane.normal );
		float angle = Vector3.Angle( positionPlane.normal, ownerComponents.rootTf.up );
		if (angle > ROTATION_TILT_THRESHOLD) {
			Quaternion rotationFrom = Quaternion.FromToRotation( Vector3.up, normal );
			ownerComponents.rootTf.Rotate( rotationFrom.eulerAngles, Space.Self );
		}
	}


	protected void AlignWithPlane( ref Plane positionPlane )
	{
		Vector3 normal = ownerComponents.rootTf.InverseTransformDirection( positionPlane.normal );
		Vector3 anchorPointInSpace = ownerComponents.ownTf.position;
		// Plane.GetSide is false for points on or below the plane, so this branch runs when the
		// unit's origin is at or under the ground.
		bool pointLowerToPlane = !positionPlane.GetSide( anchorPointInSpace );
		float angle = Vector3.Angle( positionPlane.normal, Vector3.up );
		if (pointLowerToPlane) {
			Vector3 min = localBounds.min;
			Vector3 max = localBounds.max;

			ownerComponents.rootTf.position = anchorPointInSpace;
			alignWithPlaneSourcePoints[0] = ownerComponents.rootTf.TransformPoint( new Vector3( min.x, 0f, min.z ) );
			alignWithPlaneSourcePoints[1] = ownerComponents.rootTf.TransformPoint( new Vector3( min.x, 0f, max.z ) );
			alignWithPlaneSourcePoints[2] = ownerComponents.rootTf.TransformPoint( new Vector3( max.x, 0f, max.z ) );
			alignWithPlaneSourcePoints[3] = ownerComponents.rootTf.TransformPoint( new Vector3( max.x, 0f, min.z ) );
			alignWithPlaneSourcePoints[4] = ownerComponents.rootTf.position;

			// Finds the most negative signed distance among the four footprint corners and the
			// centre, that is, the deepest sunk point.
			float minDistToPlane = 0;
			int minIdx = -1;
			for (int i = 0; i < alignWithPlaneSourcePoints.Length; i++) {
				float distToPoint = positionPlane.GetDistanceToPoint( alignWithPlaneSourcePoints[i] );
				if (minIdx == -1 || distToPoint < minDistToPlane) {
					minDistToPlane = distToPoint;
					minIdx = i;
				}
			}

			// Raises the root along the normal by that depth, e.g. a deepest point at -0.3 gives a
			// 0.3 lift, stored as a local offset.
			Vector3 newPos = ownerComponents.rootTf.InverseTransformPoint( alignWithPlaneSourcePoints[4] + normal * -minDistToPlane );
			if (Vector3.Distance( newPos, Vector3.zero ) > POSITION_TILT_THRESHOLD) {
				ownerComponents.rootTf.localPosition = newPos;
			}

		} else if (angle <= ROTATION_TILT_THRESHOLD) {
			// On near-flat ground with the origin above the plane, any leftover offset is cleared.
			Vector3 oldPos = ownerComponents.rootTf.localPosition;
			if (Vector3.Distance( oldPos, Vector3.zero ) > POSITION_TILT_THRESHOLD) {
				ownerComponents.rootTf.localPosition = Vector3.zero;
			}
		}
	}


	protected void CorrectRotationAroundY()
	{
		float rootYAngle = ownerComponents.rootTf.eulerAngles.y;
		float ownYAngle = ownerComponents.ownTf.eulerAngles.y;
		// Example: root yaw 350 and own yaw 10 give DeltaAngle 20, so the root turns 20 degrees
		// about world up to match the unit's heading.
		float deltaAngle = Mathf.DeltaAngle( rootYAngle, ownYAngle );
		Vector3 anchorPoint = ownerComponents.rootTf.position;
		ownerComponents.rootTf.RotateAround( anchorPoint, Vector3.up, deltaAngle );
	}


	protected Plane GetCurrentPlane()
	{
		Vector3 normal = ownerComponents.rootTf.up;
		Vector3 point = ownerComponents.rootTf.position;
		Plane plane = new Plane( normal, point );
		return plane;
	}
}
