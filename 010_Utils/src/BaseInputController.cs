/*
 * Base for input handlers: every gesture query returns a neutral default (no tap, drag or zoom,
 * zero vectors, zoom off), so subclasses override only what they support. It also holds the
 * select-mode and input-blocker flags and offers a shared hit test against the HUD.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseInputController
{
	private bool selectMode;
	private bool inputBlocker;

	public BaseInputController()
	{
		selectMode = false;
	}

	public bool SelectMode
	{
		get{ return selectMode;}
		set{ selectMode = value; }
	}

	public bool InputBlocker
	{
		get{ return inputBlocker;}
		set{ inputBlocker = value; }
	}
	
	virtual public void Update() {
	}

	virtual public bool TapDetect() {
		return false;	
	}

	virtual public bool DoubleTapDetect() {
		return false;	
	}
	
	virtual public bool DragDetect() {
		return false;
	}

	virtual public bool ZoomDetect() {
		return false;
	}

	virtual public float ConvergenceDetect() {
		return 0;
	}
	
	virtual public Vector3 GetOffset() {
		return Vector3.zero;
	}

	virtual public Vector3 GetCurrentPosition() {
		return Vector3.zero;
	}

	virtual public Vector3 GetStartPosition()
	{
		return Vector3.zero;
	}

	virtual public Vector3 GetSafeCurrentPosition() {
		return Vector3.zero;		
	}

	virtual public Vector3 GetPrevPosition()
	{
		return Vector3.zero;
	}
	
	virtual public bool IsZoomOff() {
		return true;
	}
	
	virtual public void Reset() {
	}

	/// <summary>
	/// Returns false when the position lies inside any HUD widget rect given as [x, y, width,
	/// height], with near edges inclusive and far edges exclusive. Rects of other lengths are
	/// skipped, and with no HUD controller the result is true. Example: rect [0.1, 0.2, 0.3, 0.1]
	/// contains (0.25, 0.25), so false, while x = 0.4 is outside.
	/// </summary>
	public bool ActualizePosition(Vector3 inPosition) {
		bool result = true;
		UIHUDController controller = BattleControllers.GetHudController();
		if (controller != null) {
			IEnumerable<float[]> rects = controller.GetWidgetsViewportRects();
			
			foreach (float[] rect in rects) {
				if (rect.Length == 4) {
					float rx = rect [0];
					float ry = rect [1];
					float rw = rect [2];
					float rh = rect [3];
					
					if ((inPosition.x >= rx && inPosition.x < (rx + rw)) && 
					    (inPosition.y >= ry && inPosition.y < (ry + rh))) {
						result = false;
						break;
					}
				}
			}
		}
		
		return result;
	}
}
