/*
 * Drives one rung of a ladder list: it shows a match's number, its reward and a frame for its
 * state, and sorts each touch into a click, a horizontal swipe or a vertical scroll. Every drag
 * event is passed on to the LeddersPanelController, and in scroll mode also to the parent
 * ScrollRect, which stays disabled except while a vertical drag is running. Input is ignored while
 * the controller reports isScrolling. A click ending on the match in Danger state plays a sound
 * and raises UIShowLevelInfo.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityExtensions;

public class LedderMatch : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
	[SerializeField]
	Text id;
	[SerializeField]
	RectTransform normalFrame;
	[SerializeField]
	RectTransform selectedFrame;
	[SerializeField]
	RectTransform completedFrame;
	[SerializeField]
	Text rewardAmount;
	[SerializeField]
	Image moneyIcon;
	[SerializeField]
	Image premiumMoneyIcon;

	[SerializeField]
	RectTransform revardsPanel;

	[SerializeField]
	Text completeText;

	/// <summary>
	/// Found in Start by searching parents, so the match must sit under a LeddersPanelController.
	/// </summary>
	LeddersPanelController controller = null;
	bool inited = false;
	LocationType state = LocationType.Normal;
	float clickRadius = 0.0f;
	/// <summary>
	/// Gesture chosen for the current drag; reset to click at each drag's start and end.
	/// </summary>
	LeddersPanelController.LedderMode mode = LeddersPanelController.LedderMode.click;
	ScrollRect scrollRect = null;

	/// <summary>
	/// Hides all frames and the object itself, so Start only runs once a panel activates this
	/// instance.
	/// </summary>
	void Awake ()
	{
		normalFrame.gameObject.SetActive (false);
		selectedFrame.gameObject.SetActive (false);
		completedFrame.gameObject.SetActive (false);
		gameObject.SetActive (false);
	}

	// Use this for initialization
	void Start ()
	{
		controller = gameObject.FindInParents<LeddersPanelController> ();
		scrollRect = gameObject.FindInParents<ScrollRect> ();
		scrollRect.SetEnabled (false);
		// The controller's scrollEdge is the distance a finger may move before a press stops
		// counting as a click.
		clickRadius = controller.scrollEdge;
	}

	public void SetMatch (LevelMatch match, LocationType type)
	{
		// IDs are zero-based, so ID 0 is shown as "1".
		id.text = (match.ID + 1).ToString ();
		if (match.completed) {
			SetState (LocationType.Passed);
		} else {
			SetState (type);
			// Only money rewards with Amount above zero are shown; a later qualifying reward
			// overwrites the text and icon set by an earlier one.
			foreach (var reward in match.rewards) {
				if (reward.GetType () == typeof(RewardMoney) && (reward as RewardMoney).Amount > 0) {
					rewardAmount.text = (reward as RewardMoney).Amount.ToString ();
					moneyIcon.gameObject.SetActive (true);
					premiumMoneyIcon.gameObject.SetActive (false);
				}

				if (reward.GetType () == typeof(RewardGoldenMoney) && (reward as RewardGoldenMoney).Amount > 0) {
					rewardAmount.text = (reward as RewardGoldenMoney).Amount.ToString ();
					moneyIcon.gameObject.SetActive (false);
					premiumMoneyIcon.gameObject.SetActive (true);
				}
			}
		}
	}

	public void SetState (LocationType s)
	{
		state = s;
		// Any value outside these three cases stores state but leaves the frames as they were.
		switch (state) {
		case LocationType.Normal:
			normalFrame.gameObject.SetActive (true);
			selectedFrame.gameObject.SetActive (false);
			completedFrame.gameObject.SetActive (false);
			revardsPanel.gameObject.SetActive (true);
			completeText.gameObject.SetActive (false);
			break;
		case LocationType.Danger:
			normalFrame.gameObject.SetActive (false);
			selectedFrame.gameObject.SetActive (true);
			completedFrame.gameObject.SetActive (false);
			revardsPanel.gameObject.SetActive (true);
			completeText.gameObject.SetActive (false);
			break;
		case LocationType.Passed:
			normalFrame.gameObject.SetActive (false);
			selectedFrame.gameObject.SetActive (false);
			completedFrame.gameObject.SetActive (true);
			revardsPanel.gameObject.SetActive (false);
			completeText.gameObject.SetActive (true);
			break;
		}
	}

	#region Drag_Event

	public void OnBeginDrag (PointerEventData eventData)
	{
		if (controller.isScrolling == true)
			return;

		mode = LeddersPanelController.LedderMode.click;
		ExecuteEvents.Execute<IBeginDragHandler> (controller.gameObject, eventData, ExecuteEvents.beginDragHandler);
	}

	public void OnDrag (PointerEventData eventData)
	{
		if (controller.isScrolling == true)
			return;

		Vector3 offset = eventData.position - eventData.pressPosition;

		// Both checks require click mode, so the first axis past the radius locks the gesture; if
		// both pass in one event, swipe wins because it is tested first.
		if (Mathf.Abs (offset.x) > clickRadius && mode == LeddersPanelController.LedderMode.click)
			mode = LeddersPanelController.LedderMode.swipe;

		if (Mathf.Abs (offset.y) > clickRadius && mode == LeddersPanelController.LedderMode.click) {
			mode = LeddersPanelController.LedderMode.scroll;
			// The ScrollRect gets its own begin-drag here, since it was disabled when the real
			// drag began.
			scrollRect.SetEnabled (true);
			ExecuteEvents.Execute<IBeginDragHandler> (scrollRect.gameObject, eventData, ExecuteEvents.beginDragHandler);
		}

		// The controller receives every drag, whatever the mode.
		ExecuteEvents.Execute<IDragHandler> (controller.gameObject, eventData, ExecuteEvents.dragHandler);

		if (mode == LeddersPanelController.LedderMode.scroll) {
			ExecuteEvents.Execute<IDragHandler> (scrollRect.gameObject, eventData, ExecuteEvents.dragHandler);
		}
	}

	public void OnEndDrag (PointerEventData eventData)
	{
		if (controller.isScrolling == true)
			return;

		if (mode == LeddersPanelController.LedderMode.scroll) {
			ExecuteEvents.Execute<IEndDragHandler> (scrollRect.gameObject, eventData, ExecuteEvents.endDragHandler);
			// Disabled again so the list only scrolls through a vertical drag on a match.
			scrollRect.SetEnabled (false);
		}

		mode = LeddersPanelController.LedderMode.click;
		ExecuteEvents.Execute<IEndDragHandler> (controller.gameObject, eventData, ExecuteEvents.endDragHandler);
	}

	public void OnPointerUp (BaseEventData eventData)
	{
		if (controller.isScrolling == true)
			return;
		ExecuteEvents.Execute<IPointerUpHandler> (controller.gameObject, eventData, ExecuteEvents.pointerUpHandler);
		// Only a press that never moved past the radius opens level info, and only on the match in
		// Danger state.
		if (mode == LeddersPanelController.LedderMode.click) {
			if (state == LocationType.Danger) {
				GetComponent<ButtonSound> ().Play ();
				EventManager.SendEvent (GlobalEvents.UIShowLevelInfo, gameObject);
			}
		}
	}

	#endregion

}
