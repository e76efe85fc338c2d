/*
 * Splits a drag on a deck editor card into either a horizontal scroll passed on to a ScrollRect or
 * a vertical pull that captures the card, and also reports clicks and double clicks. Init must run
 * first: it stores the editor, the scroll target and the sensitivity, and it records the parent
 * object that every editor call passes along. OnBeginDrag starts tracking one pointer, and OnDrag
 * picks a mode once the summed motion passes a threshold. Update then eases from the start point
 * to the real pointer over half a second before direct following takes over. OnEndDrag ends the
 * scroll or drops the card and returns to Idle.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class UIDEInputInterceptor : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IPointerUpHandler, IPointerDownHandler
{

	[SerializeField]
	private bool inLibrary;
	[SerializeField]
	private GameObject cardRoot;

	private ScrollRect redirectScrollRect;
	/// <summary>
	/// Sum of pointer deltas since OnBeginDrag in screen pixels; it is rescaled to canvas reference
	/// units before any threshold test.
	/// </summary>
	private Vector2 deltaCollector;
	/// <summary>
	/// Start of the eased motion: the pointer position at drag start for scrolling, or the card's
	/// world position once a card is captured.
	/// </summary>
	private Vector2 beginPosition;
	/// <summary>
	/// Latest real pointer position, the end point of the eased motion.
	/// </summary>
	private Vector2 rawPosition;
	private float sensitivity;
	/// <summary>
	/// Drag events from any other pointer are ignored, so a second touch does not disturb the
	/// active drag.
	/// </summary>
	private int storedPointerId;
	private UIDeckEditorEx deckEditor;

	private string cardId;
	/// <summary>
	/// Length in seconds of the easing phase.
	/// </summary>
	private float timeSticking = 0.5f;
	private float stickingTimer;

	private GameObject parentGO;

	private GameObject beginClickObject;
	/// <summary>
	/// Seconds since the last pointer down; a release before 0.5 can count as a click.
	/// </summary>
	private float timerPress;
	/// <summary>
	/// Seconds since the last click; it starts at 1.0 so the first click after Init or SetCardId
	/// cannot count as a double click.
	/// </summary>
	private float doubleClickTimer;

	public void SetCardId(string _cardId)
	{
		this.cardId = _cardId;
		this.doubleClickTimer = 1.0f;
	}

	/// <summary>
	/// Dragging is the undecided phase. Each Stiking mode eases toward the pointer in Update and
	/// then switches to its plain counterpart, which follows the pointer directly.
	/// </summary>
	private enum DEICMode
	{
		Idle,
		Dragging,
		ScrollMode,
		ScrollStikingMode,
		DragMode,
		DragStikingMode
	}

	private DEICMode mode;

	// Update is called once per frame
	void Update()
	{
		this.doubleClickTimer += Time.deltaTime;
		this.timerPress += Time.deltaTime;

		if(this.mode == DEICMode.ScrollStikingMode || this.mode == DEICMode.DragStikingMode)
		{
			bool scrollSticking = this.mode == DEICMode.ScrollStikingMode;
			this.stickingTimer += Time.deltaTime;
			// Clamping makes the last easing frame land exactly on rawPosition (sine of π/2 is 1)
			// before the mode switches.
			if(this.stickingTimer >= this.timeSticking)
			{
				this.stickingTimer = this.timeSticking;
				if(this.mode == DEICMode.ScrollStikingMode)
				{
					this.mode = DEICMode.ScrollMode;
				}
				else
				{
					this.mode = DEICMode.DragMode;
				}
			}

			// Sine ease-out of the elapsed fraction: at 0.25 s of 0.5 s the fraction is 0.5 and
			// sin(π/4) ≈ 0.707, so the point is about 71% of the way from beginPosition to
			// rawPosition.
			float sinValue = this.stickingTimer / this.timeSticking;
			sinValue = Mathf.Sin(sinValue * Mathf.PI / 2.0f);

			Vector2 mouseDelta = this.rawPosition - this.beginPosition;
			Vector2 tmpMousePosition = new Vector2(this.beginPosition.x + mouseDelta.x * sinValue, this.beginPosition.y + mouseDelta.y * sinValue);
			if(scrollSticking)
			{
				// A fresh event carrying only the eased position is sent to the ScrollRect as a
				// drag.
				PointerEventData ped = new PointerEventData(EventSystem.current);
				ped.position = tmpMousePosition;
				ExecuteEvents.Execute(this.redirectScrollRect.gameObject, ped, ExecuteEvents.dragHandler);
			}
			else
			{
				this.deckEditor.UpdateCapturedCard(this.parentGO, tmpMousePosition, this.inLibrary);
			}
		}
	}

	public void Init(UIDeckEditorEx _deckEditor, ScrollRect _redirectScrollRect, float _sensitivity)
	{
		this.deckEditor = _deckEditor;
		this.redirectScrollRect = _redirectScrollRect;
		this.sensitivity = _sensitivity;
		this.mode = DEICMode.Idle;
		// Requires a parent; that parent is the object named to the editor in every call.
		this.parentGO = this.gameObject.transform.parent.gameObject;
		this.doubleClickTimer = 1.0f;
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		if(this.mode == DEICMode.Idle)
		{
			// While the editor is busy the mode stays Idle, so the rest of this drag does nothing.
			if(this.deckEditor.IsBusy())
			{
				return;
			}
			this.storedPointerId = eventData.pointerId;
			this.beginPosition = eventData.position;
			this.deltaCollector = Vector2.zero;
			this.mode = DEICMode.Dragging;
		}
	}
		
	public void OnDrag(PointerEventData eventData)
	{
		if(eventData.pointerId == this.storedPointerId)
		{
			switch(this.mode)
			{
				case DEICMode.Dragging:
				{
					this.deltaCollector += eventData.delta;
					// Screen pixels are converted to reference units so the thresholds hold across
					// resolutions. For example, 40 px on a 1920-wide screen with a 960 reference
					// width becomes 20 units. With no CanvasScaler in the parents, the drag stays
					// undecided.
					CanvasScaler scaler = this.gameObject.GetComponentInParent<CanvasScaler>();
					if(scaler != null)
					{
						Vector2 realDelta = new Vector2(this.deltaCollector.x / Screen.width * scaler.referenceResolution.x,
							this.deltaCollector.y / Screen.height * scaler.referenceResolution.y);
						// When both axes pass, horizontal wins: x is tested against sensitivity
						// first, and only then y against a fixed 20 units.
						if(Mathf.Abs(realDelta.x) > this.sensitivity)
						{
							this.mode = DEICMode.ScrollStikingMode;
							this.rawPosition = eventData.position;
							// The ScrollRect is told the drag began at the original pointer
							// position, so the eased positions Update sends continue from there.
							eventData.position = this.beginPosition;
							ExecuteEvents.Execute(this.redirectScrollRect.gameObject, eventData, ExecuteEvents.beginDragHandler);
							this.stickingTimer = 0.0f;
						}
						else if(Mathf.Abs(realDelta.y) > 20f)
						{
							//start capturing card
							if(string.IsNullOrEmpty(this.cardId))
							{
								this.mode = DEICMode.Idle;
							}
							else
							{
								this.mode = DEICMode.DragStikingMode;
								this.rawPosition = eventData.position;
								// Easing starts at the card's own position, so the captured card
								// glides from its slot to the pointer.
								this.beginPosition = new Vector2(this.cardRoot.transform.position.x, this.cardRoot.transform.position.y);
								this.deckEditor.CaptureCard(this.parentGO, this.cardId, this.beginPosition, this.inLibrary);
								this.stickingTimer = 0.0f;
							}
						}
					}
				}
				break;
				case DEICMode.DragMode:
				{
					this.deckEditor.UpdateCapturedCard(this.parentGO, eventData.position, this.inLibrary);
				}
				break;
				case DEICMode.DragStikingMode:
				{
					// While easing, only the target is updated; Update does the moving.
					this.rawPosition = eventData.position;
				}
				break;
				case DEICMode.ScrollMode:
				{
					ExecuteEvents.Execute(this.redirectScrollRect.gameObject, eventData, ExecuteEvents.dragHandler);
				}
				break;
				case DEICMode.ScrollStikingMode:
				{
					this.rawPosition = eventData.position;
				}
				break;
			default:
				break;
			}
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if(eventData.pointerId == this.storedPointerId)
		{
			switch(this.mode)
			{
				case DEICMode.ScrollMode:
				case DEICMode.ScrollStikingMode:
				{
					// A scroll still in its easing phase is ended as well, matching the begin
					// event sent when easing started.
					ExecuteEvents.Execute(this.redirectScrollRect.gameObject, eventData, ExecuteEvents.endDragHandler);
				}
				break;
				case DEICMode.DragMode:
				case DEICMode.DragStikingMode:
				{
					this.deckEditor.DropCard(this.parentGO, eventData, this.inLibrary);
				}
				break;
			}
			this.mode = DEICMode.Idle;
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		this.timerPress = 0.0f;
		this.beginClickObject = this.gameObject;
	}

	// Click detection
	public void OnPointerUp(PointerEventData eventData)
	{
		bool flagCLick = false;
		// A click needs a release within 0.5 s of the press and a raycast at the release point
		// that hits this object anywhere in the list, not only on top.
		if (this.timerPress < 0.5f && this.beginClickObject == this.gameObject)
		{
			List<RaycastResult> raycasts = new List<RaycastResult>();
			EventSystem.current.RaycastAll(eventData, raycasts);
			if (raycasts != null && raycasts.Count > 0)
			{
				foreach (RaycastResult item in raycasts)
				{
					flagCLick = (item.gameObject == this.gameObject);
					if (flagCLick)
					{
						break;
					}
				}
			}
		}
		if (flagCLick)
		{
			this.deckEditor.OnClickDetect(this.parentGO);
			// A second click within 0.5 s also reports a double click; the first click of the pair
			// has already reported a single click.
			if (this.doubleClickTimer < 0.5f)
			{
				this.deckEditor.OnDoubleClickDetection(this.parentGO);
			}
			this.doubleClickTimer = 0.0f;
		}
	}

}
