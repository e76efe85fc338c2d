/*
 * Keeps the screen-space rectangle of a UI widget and announces it through EventManager with
 * register, update and delete events that carry this component. Uncontrolled trackers register
 * themselves at Start and on each later enable; controlled ones stay silent until
 * ActivateTracker(true). Each frame the tracker checks for active-in-hierarchy changes and for
 * moves or scale changes, and recomputes and re-announces the rectangle when they occur.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityExtensions;

public class UIWidgetSizeTracker : MonoBehaviour 
{
	private Vector3[] fourCornersArray = new Vector3[4];
	public static bool debugDrawRects = false;
	
	public bool controlled = false;
	
	/// <summary>
	/// Whether this tracker currently counts as a registered supplier; it decides which events are
	/// sent on enable, disable and hierarchy changes.
	/// </summary>
	private bool activated = false;
	
	private bool previousActivObject = false;
	
	/// <summary>
	/// Left x, bottom y, width and height in screen pixels. CachedRect returns this same array, so
	/// readers see later updates.
	/// </summary>
	private float[] cachedRect;
	
	private Vector3 cachedPos;
	private Vector3 cachedLocalScale;
	private Transform cachedTransform;
	
	private bool startPassed = false;
	
	public float[] CachedRect
	{ 
		get
		{
			return cachedRect; 
		}
	} 
	
	void Awake () 
	{
		cachedRect = new float[4];
		cachedTransform = gameObject.transform;
		previousActivObject = gameObject.activeInHierarchy;
		if (!controlled) 
		{
			UpdateCachedRect();
		}
	}
	
	// Use this for initialization
	void Start()
	{
		if (!controlled) 
		{
			ActualizeRegion();
			
			SendEvent(GlobalEvents.RegisterWidgetRectSupplier);
			SendEvent(GlobalEvents.UpdateWidgetRectSupplier);
			
			activated = true;
		} 
		else 
		{
			activated = false;
		}
		
		startPassed = true;
	}

	public void ActivateTracker(bool _activate)
	{
		if(controlled && (activated != _activate))
		{
			activated = _activate;
			
			if (activated) 
			{
				UpdateCachedRect();
				
				SendEvent(GlobalEvents.RegisterWidgetRectSupplier);
				SendEvent(GlobalEvents.UpdateWidgetRectSupplier);
			}
			else if(!activated)
			{
				SendEvent(GlobalEvents.DeleteWidgetRectSupplier);
			}
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		ActualizeRegion();
		
		if (previousActivObject && activated) 
		{
			if (IsCachedRectDirty()) 
			{
				UpdateCachedRect();
				SendEvent(GlobalEvents.UpdateWidgetRectSupplier);
			}
		}
	}

	void OnDestroy()
	{
		SendEvent(GlobalEvents.DeleteWidgetRectSupplier);
	}
	
	void OnDisable()
	{
		if(activated)
		{
			SendEvent(GlobalEvents.DeleteWidgetRectSupplier);
		}
	}
	
	void OnEnable()
	{
		// The first OnEnable runs before Start, which does the initial registration; returning
		// here avoids announcing twice.
		if(!startPassed)
		{
			return;
		}
		
		if (!controlled) 
		{
			ActualizeRegion();
			SendEvent(GlobalEvents.RegisterWidgetRectSupplier);
			SendEvent(GlobalEvents.UpdateWidgetRectSupplier);
			
			activated = true;
		}
		else 
		{
			activated = false;
		}
	}
	
	private void SendEvent(GlobalEvents globalEvent)
	{
		EventManager.SendEvent(globalEvent, this);
	}
	
	private bool IsCachedRectDirty()
	{
		// Only world position and local scale are compared with the values stored by the last
		// UpdateCachedRect.
		return !cachedPos.Equals(cachedTransform.position) || !cachedLocalScale.Equals(cachedTransform.localScale);
	}
	
	private void UpdateCachedRect()
	{
		cachedPos = cachedTransform.position;
		cachedLocalScale = cachedTransform.localScale;
		
		RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
		
		Graphic graphic = gameObject.GetComponent<Graphic>();
		
		Canvas canvas = null;
		if(graphic == null)
		{
			canvas = gameObject.FindInParents<Canvas>();
		}
		
		else
		{
			 canvas = graphic.canvas;
		}
		
		// Without a canvas the rect keeps its old values. Position and scale were already stored,
		// so the dirty check passes until the widget moves again.
		if (!canvas)
			return;
		
		RenderMode renderMode = canvas.renderMode;
		
		// Unity fills the corners in the order bottom-left, top-left, top-right, bottom-right, so
		// [0] and [2] are opposite corners. Corners at (100, 50) and (300, 150) give [100, 50,
		// 200, 100].
		rectTransform.GetWorldCorners(fourCornersArray);
		
		// In overlay mode the world corners are already screen pixels; other modes project them
		// through the canvas camera.
		if (renderMode == RenderMode.ScreenSpaceOverlay) 
		{
			
			cachedRect[0] = fourCornersArray[0].x;
			cachedRect[1] = fourCornersArray[0].y;
			cachedRect[2] = fourCornersArray[2].x - fourCornersArray[0].x;
			cachedRect[3] = fourCornersArray[2].y - fourCornersArray[0].y;
		}
		else 
		{
			Camera cam = canvas.worldCamera;
			
			Vector3 screenP0 = cam.WorldToScreenPoint(fourCornersArray[0]);
			
			Vector3 screenP2 = cam.WorldToScreenPoint(fourCornersArray[2]);
			
			cachedRect[0] = screenP0.x;
			cachedRect[1] = screenP0.y;
			cachedRect[2] = screenP2.x - screenP0.x;
			cachedRect[3] = screenP2.y - screenP0.y;
		}
	}
	
	private void ActualizeRegion()
	{
		if(previousActivObject != gameObject.activeInHierarchy)
		{
			previousActivObject = gameObject.activeInHierarchy;
			if(previousActivObject)
			{
				if(activated)
				{
					UpdateCachedRect();
					SendEvent(GlobalEvents.RegisterWidgetRectSupplier);
					SendEvent(GlobalEvents.UpdateWidgetRectSupplier);
				}
			}
			else 
			{
				if(activated)
				{
					SendEvent(GlobalEvents.DeleteWidgetRectSupplier);
				}
			}
		}
	}
}
