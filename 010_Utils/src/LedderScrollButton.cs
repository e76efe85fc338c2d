/*
 * Turns a tap on a scroll arrow into controller.OnSwipe(direction), while every press and drag on
 * it is still forwarded to the LeddersPanelController. A drag that moves farther than the
 * controller's scrollEdge from the press point cancels the tap. Whether the arrow image is visible
 * is stored by SetHide and applied only when ApplySetCard is called.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TextUtils;
using UnityEngine.UI;

public class LedderScrollButton : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IPointerDownHandler
{
	[SerializeField]
	private LeddersPanelController controller = null;
	[SerializeField]
	private Image arrow;
	float clickRadius = 0;
	/// <summary>
	/// Set once a drag strays past clickRadius; while set, pointer-up sends no swipe.
	/// </summary>
	bool clickDisable = false;
	bool hidden = false;
	[SerializeField]
	private int direction = 1;

	void Start ()
	{
		clickRadius = controller.scrollEdge;
	}

	#region Drag_Event

	public void OnPointerDown (PointerEventData eventData)
	{
		ExecuteEvents.Execute<IPointerDownHandler> (controller.gameObject, eventData, ExecuteEvents.pointerDownHandler);
	}

	public void OnBeginDrag (PointerEventData eventData)
	{
		if (controller.isScrolling == true)
			return; 
		clickDisable = false;
		ExecuteEvents.Execute<IBeginDragHandler> (controller.gameObject, eventData, ExecuteEvents.beginDragHandler);
	}

	public void OnDrag (PointerEventData eventData)
	{
		if (controller.isScrolling == true)
			return; 

		// Straight-line distance, so movement along either axis counts.
		if (Vector2.Distance (eventData.position, eventData.pressPosition) > clickRadius) {
			clickDisable = true;
		}
		ExecuteEvents.Execute<IDragHandler> (controller.gameObject, eventData, ExecuteEvents.dragHandler);
	}

	public void OnEndDrag (PointerEventData eventData)
	{
		if (controller.isScrolling == true)
			return; 

		clickDisable = false;
		ExecuteEvents.Execute<IEndDragHandler> (controller.gameObject, eventData, ExecuteEvents.endDragHandler);
	}

	public void OnPointerUp (BaseEventData eventData)
	{
		if (controller.isScrolling == true)
			return; 

		ExecuteEvents.Execute<IPointerUpHandler> (controller.gameObject, eventData, ExecuteEvents.pointerUpHandler);
		if (clickDisable == false) {
			controller.OnSwipe (direction);
			clickDisable = false;
		}
	}

	#endregion

	public void ApplySetCard ()
	{
		// Shows the arrow unless SetHide(true) was the last call.
		if (hidden == true) {
			arrow.gameObject.SetActive (false);
		} else {
			arrow.gameObject.SetActive (true);
		}
	}

	public void SetHide (bool hide)
	{
		hidden = hide;
	}
}
