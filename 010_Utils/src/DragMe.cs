/*
 * Lets a UI element be dragged in one of three modes: the element itself, a configured other
 * object, or a temporary image copy of this element's sprite. OnBeginDrag checks the disabled flag
 * and the card back state, finds the parent Canvas, saves the dragged object's transform and
 * CanvasGroup state, then moves it to the top of the canvas with raycasts off. OnDrag then moves
 * it with the pointer through the UICamera. OnEndDrag, also called from Update once no touch or
 * left mouse button is held, restores or destroys it. Each GlobalEvents field set to anything but
 * None is sent through EventManager at its stage.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityExtensions;

public class DragMe : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
	public enum DragType
	{
		DragSelf,
		DragObject,
		DragImage
	}

	[SerializeField]
	private DragType dragType;
	[SerializeField]
	private GameObject objectToDrag;
	[SerializeField]
	public GlobalEvents onBeforeDragEvent;
	[SerializeField]
	public GlobalEvents onBeginDragEvent;
	[SerializeField]
	public GlobalEvents onEndDragEvent;
	[SerializeField]
	public GlobalEvents onAfterDragEvent;
	[SerializeField]
	public GlobalEvents onDragEvent;
	/// <summary>
	/// When false, the dragged object stays under the canvas where it was dropped; the CanvasGroup
	/// state is still restored.
	/// </summary>
	public bool restoreParent = true;
	public HudCardBackController backController;

	private GameObject m_DraggingIcon;
	private RectTransform m_DraggingPlane;
	private Transform m_initialSelfParent;
	private Vector3 m_initialWorldPos;
	private Quaternion m_initialWorldRotation;
	private Vector3 m_initialScale;
	private int m_initialSibling;
	/// <summary>
	/// Decides whether RestoreInitialState only resets blocksRaycasts or removes a CanvasGroup that
	/// OnBeginDrag added.
	/// </summary>
	private bool hadCanvasGroup;
	private bool hadBlockRaycasts;
	private bool dragStarted;

	private Canvas actualCanvas;
	private Camera UICamera;

	private Vector3 clickOffset;

	private Vector3 globalMousePos;
	private bool disabledMode;

	private void Start()
	{
		GameObject cam = GameObject.Find("UICamera");
		if (cam)
			UICamera = cam.GetComponent<Camera>();
	}

	public DragType GetDragType()
	{
		return dragType;
	}

	public void SetDisabled(bool _disabled)
	{
		disabledMode = _disabled;
	}

	/// <summary>
	/// World position and rotation are stored, not local ones, because OnBeginDrag reparents the
	/// object to the canvas before it moves.
	/// </summary>
	private void SaveInitialState(GameObject go)
	{
		RectTransform rt = go.GetComponent<RectTransform>();
		m_initialSelfParent = rt.parent;
		m_initialWorldPos = rt.position;
		m_initialWorldRotation = rt.rotation;
		m_initialScale = rt.localScale;
		m_initialSibling = rt.GetSiblingIndex();

		CanvasGroup cg = go.GetComponent<CanvasGroup>();
		if (cg)
		{
			hadCanvasGroup = true;
			hadBlockRaycasts = cg.blocksRaycasts;
		}
		else
		{
			hadCanvasGroup = false;
		}
	}

	public Transform InitialParent
	{
		get { return m_initialSelfParent; }
	}

	private void RestoreInitialState(GameObject go)
	{
		RectTransform rt = go.GetComponent<RectTransform>();
		if (restoreParent)
		{
			// The parent is set first so the saved world pose and sibling index apply inside the
			// original parent.
			rt.SetParent(m_initialSelfParent);
			rt.position = m_initialWorldPos;
			rt.rotation = m_initialWorldRotation;
			rt.localScale = m_initialScale;
			rt.SetSiblingIndex(m_initialSibling);
		}

		CanvasGroup cg = go.GetComponent<CanvasGroup>();
		if (hadCanvasGroup)
		{
			cg.blocksRaycasts = hadBlockRaycasts;
		}
		else if (cg)
		{
			// No group existed before the drag, so the one added in OnBeginDrag is removed.
			Destroy(cg);
		}
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		if (disabledMode)
			return;

		// An unavailable card plays an error animation and refuses the drag; a card in the
		// CardIsUning state refuses it silently.
		if (backController != null)
		{
			if (backController.FrameState == HudCardBackController.CardFrameState.Unavailable)
			{
				backController.StartDragErrorAnimation();
				return;
			}
			else if (backController.CardIsUning)
				return;
		}

		actualCanvas = this.gameObject.FindInParents<Canvas>();

		// Without a canvas, dragStarted stays false, so later OnEndDrag calls do nothing.
		if (actualCanvas == null)
			return;

		if (onBeforeDragEvent != GlobalEvents.None)
		{
			EventManager.SendEvent(onBeforeDragEvent, this.gameObject);
		}

		CanvasGroup cg = null;
		if (dragType == DragType.DragSelf || dragType == DragType.DragObject)
		{
			if (dragType == DragType.DragSelf)
			{
				SaveInitialState(this.gameObject);
				m_DraggingIcon = this.gameObject;
				Vector3 worldDragPoint = new Vector3(eventData.pressPosition.x, eventData.pressPosition.y);
				clickOffset = worldDragPoint - m_DraggingIcon.GetComponent<RectTransform>().position;
			}
			else
			{
				SaveInitialState(objectToDrag);
				m_DraggingIcon = objectToDrag;
			}
			cg = m_DraggingIcon.GetComponent<CanvasGroup>();
			if (cg == null)
			{
				cg = m_DraggingIcon.AddComponent<CanvasGroup>();
			}
		}
		else
		{
			// The temporary icon copies this object's Image sprite at native size and is destroyed
			// in OnEndDrag.
			m_DraggingIcon = new GameObject("icon");
			var image = m_DraggingIcon.AddComponent<UnityEngine.UI.Image>();
			image.sprite = GetComponent<UnityEngine.UI.Image>().sprite;
			image.SetNativeSize();
			cg = m_DraggingIcon.AddComponent<CanvasGroup>();
		}

		// Raycasts are turned off so drop targets under the pointer, such as DropOnMe, still
		// receive pointer events.
		cg.blocksRaycasts = false;
		// Passing true keeps the world pose while reparenting; being the last sibling draws the
		// object above the rest of the canvas.
		m_DraggingIcon.transform.SetParent(actualCanvas.transform, true);
		m_DraggingIcon.transform.SetAsLastSibling();

		m_DraggingPlane = actualCanvas.transform as RectTransform;

		dragStarted = true;

		if (onBeginDragEvent != GlobalEvents.None)
		{
			EventManager.SendEvent(onBeginDragEvent, m_DraggingIcon);
		}
	}

	public void OnDrag(PointerEventData data)
	{
		if (disabledMode)
			return;

		if (m_DraggingIcon != null)
		{
			SetDraggedPosition(data);

			if (onDragEvent != GlobalEvents.None)
				EventManager.SendEvent(onDragEvent, data.position);
		}
	}

	private void onOffsetChange(Vector3 value)
	{
		clickOffset = value;

		if (m_DraggingIcon)
		{
			RectTransform rt = m_DraggingIcon.GetComponent<RectTransform>();
			rt.position = globalMousePos - clickOffset;
		}
	}

	private void SetDraggedPosition(PointerEventData data)
	{
		var rt = m_DraggingIcon.GetComponent<RectTransform>();
		// globalMousePos is written here; the call's result only gates the move.
		if (RectTransformUtility.ScreenPointToWorldPointInRectangle(m_DraggingPlane, data.position, data.pressEventCamera, out globalMousePos))
		{
			// The pointer is mapped to a fraction of the canvas pixel rect, then scaled to the
			// UICamera's pixel size, one unit past its near plane: (480,270) on a 960x540 canvas
			// gives (0.5,0.5), which is (960,540) on a 1920x1080 camera.
			Vector3 viewport = new Vector3(data.position.x / actualCanvas.pixelRect.width, data.position.y / actualCanvas.pixelRect.height, 0.0f);
			Vector3 pos = new Vector3(viewport.x * UICamera.pixelWidth, viewport.y * UICamera.pixelHeight, UICamera.nearClipPlane + 1.0f);
			Vector3 worldPos = UICamera.ScreenToWorldPoint(pos);
			rt.position = worldPos;
			rt.rotation = m_DraggingPlane.rotation;
		}
	}

	private void Update()
	{
		if (dragStarted)
		{
			// Ends the drag from here when every pointer is released, so it ends even if no
			// end-drag callback arrives.
			if (Input.touchCount == 0 && !Input.GetMouseButton(0))
			{
				OnEndDrag(null);
			}
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if (disabledMode)
			return;

		if (!dragStarted)
			return;

		// Cleared before the events fire, so a second end call from Update or the EventSystem is
		// ignored.
		dragStarted = false;

		if (onEndDragEvent != GlobalEvents.None)
		{
			// dropTarget here is the drag source itself; eventData is null when the call comes
			// from Update.
			DropInformation dropInfo = new DropInformation { dropTarget = this.gameObject, pointerEventData = eventData };
			EventManager.SendEvent(onEndDragEvent, dropInfo);
		}

		if (dragType == DragType.DragSelf || dragType == DragType.DragObject)
		{
			RestoreInitialState(m_DraggingIcon);
		}
		else if (m_DraggingIcon != null)
			Destroy(m_DraggingIcon);
		m_DraggingIcon = null;
		if (onAfterDragEvent != GlobalEvents.None)
			EventManager.SendEvent(onAfterDragEvent, null);
	}
}
