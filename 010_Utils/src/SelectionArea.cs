using System;
using UnityEngine;


/// <summary>
/// This class represents an area on a screen, which corresponds to an object, located on a screen.
/// The main purpose of this class is for user to be able to select such small objects as soldiers (which unfortunately are too little to be selected with mouse) with single left click,
/// otherwise, play around with clicking for multiple times, which will not result in a fun gameplay and overall game experience.
/// Such areas are controlled and updated by SelectionController during the game.
/// </summary>
public class SelectionArea : IComparable<SelectionArea> {
	private Rect screenRect;
	/// <summary>
	/// Held weakly so an area does not keep its object alive; BentObject returns null once the
	/// object is collected.
	/// </summary>
	private System.WeakReference bentObject;

	/// <summary>
	/// The distance from the camera, which corresponds the point of view from which the object is seen by user
	/// </summary>
	private float distanceToCamera;

	//Small objects (such as soldiers) may have too small sizes, so this represents the minimum size, which enables an object to be selected with single click.
	private float minSideSize;

	private Camera mainCam;
	private Vector3 camRight;

	/// <summary>
	/// Create a new SelectionArea instance with default settings.
	/// </summary>
	/// <param name="width">The width of this area.</param>
	/// <param name="height">The height of this area.</param>
	/// <param name="objectToBind">The original object, which will be selected, if this area is overlapped with mouse click.</param>
	public SelectionArea(float width, float height, ObvoNexGameObject objectToBind, RTSCameraController c) {
		Priority = 0;
		distanceToCamera = 0;
		minSideSize = 0;
		screenRect = new Rect(0, 0, width, height);
		bentObject = new WeakReference(objectToBind);

		mainCam = c.GetActualCamera();
		if (mainCam != null) {
			// Cached once, so a later camera rotation is not reflected in the side-size
			// measurement.
			camRight = mainCam.transform.right.normalized; //it's pretty ineffective, so we want to do this once in the constructor.
		}
	}

	/// <summary>
	/// Get the current original object, which will be selected, if this area is overlapped with mouse click.
	/// </summary>
	public ObvoNexGameObject BentObject {
		get {
			return bentObject.Target as ObvoNexGameObject;
		}
    }

    public int Priority
    {
        get;
        set;
    }

	/// <summary>
	/// Get the current rectangle (real screen rectangle), which represents this area.
	/// </summary>
	public Rect GetRectangle() {
		return screenRect;
	}

	/// <summary>
	/// Set the current position of this area (real screen position).
	/// </summary>
	/// <param name="x">The new X position.</param>
	/// <param name="y">The new Y position.</param>
	public void SetPosition(float x, float y) {
		screenRect.x = x;
		screenRect.y = y;
	}

	/// <summary>
	/// Set the new position of this area due to its center point (real screen position).
	/// </summary>
	/// <param name="point">The new center position.</param>
	public void SetPositionFromCenter(Vector2 point) {
		screenRect.center = point;
	}

	/// <summary>
	/// Set the new dimensions of this area (real screen dimensions). The dimensions cannot be less than the predefined minimum value.
	/// </summary>
	/// <param name="width">The new width.</param>
	/// <param name="height">The new height.</param>
	public void SetDimensions(float width, float height) {
		SetDimensions(width, height, false);
	}

	/// <summary>
	/// forceValues lets the area shrink below minSideSize, down to zero, so an off-screen object
	/// stops catching clicks.
	/// </summary>
	private void SetDimensions(float width, float height, bool forceValues) {
		screenRect.width = (width > minSideSize || forceValues) ? width : minSideSize;
		screenRect.height = (height > minSideSize || forceValues) ? height : minSideSize;
	}

	/// <summary>
	/// Test if the given point is overlapped by this area.
	/// </summary>
	/// <param name="point">The real screen point to be tested.</param>
	/// <returns>The original object (BentObject) instance, if point is overlapped, and null otherwise.</returns>
	public ObvoNexGameObject TestPoint(Vector2 point) {
        return screenRect.Contains(point) ? BentObject : null;
	}

	/// <summary>
	/// Update the dimensions and position of this area due to the state of its bent object. If bent object is stepped out of the camera view, the area becomes zero sized, and
	/// will be non-occupying the mouse click events anymore.
	/// </summary>
	public void UpdatePositionWithCamera(RTSCameraController cam) {
		ObvoNexGameObject bo = BentObject;

        // Objects with zero SelectionRadius keep their last rectangle. bo is read without a null
        // check, so the bound object must still be alive here.
        if (mainCam != null && bo.SelectionRadius != 0) {
			Vector3 bePos = bo.transform.position;
			Vector3 screenPos = mainCam.WorldToViewportPoint(bePos);

			// Viewport coordinates run 0..1 on screen; z > 0 rules out points behind the camera.
			if (screenPos.z > 0 && screenPos.x > 0 && screenPos.x < 1 && screenPos.y > 0 && screenPos.y < 1) {
				distanceToCamera = Vector3.Distance(mainCam.transform.position, bePos);
				Vector3 sPoint = mainCam.WorldToScreenPoint(bePos);
				Vector3 ePoint = mainCam.WorldToScreenPoint(bePos + camRight * bo.SelectionRadius);
				// The projected radius is doubled into a full side, e.g. 12 px on screen gives a
				// 24 px square.
				float side = Vector3.Distance(sPoint, ePoint) * 2;
				SetDimensions(side, side);
				SetPositionFromCenter(sPoint);
			} else {
				SetDimensions(0, 0, true);
			}
		}
	}

	public int CompareTo(SelectionArea obj) {
        var result = Priority - obj.Priority;

        if (result == 0)
        {
            // A float difference is mapped to -1, 0 or 1 so that small fractions are not truncated
            // away by an int cast.
            float d = distanceToCamera - obj.distanceToCamera;
            if (d < 0)
            {
                result = -1;
            }
            else
            {
                result = (d > 0) ? 1 : 0;
            }
        }
		
		return result;
	}
}
