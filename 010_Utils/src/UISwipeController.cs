/*
 * Turns drags on a UI element into one-axis swipes. While the drag stays within swipeEdgeAbs of
 * the press point, the element follows the pointer. Once the drag passes that distance, a swipe of
 * +1 or -1 is recorded and onSwipe fires, either at once during the drag or at the end of the drag
 * depending on swipeOnPoinerUp. A drag that ends without a swipe tweens the element back to its
 * start, and drag input is ignored until that tween completes. Listeners can also observe press,
 * movement and pointer-up.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UISwipeController : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IPointerUpHandler
{
	public enum SwipeAxis
	{
		Gorizontal,
		Vertical
	}

	public delegate void OnSwipe(int direction);
	public delegate void OnPointerUpDelegate(bool applySwipe, float animTime, LeanTweenType type);
	public delegate void OnPointerDown(PointerEventData eventData);
	public delegate void OnPointerMove(Vector3 drag);

	[SerializeField]
	private SwipeAxis axis;

	[SerializeField]
	private bool useWorldEdge;

	[SerializeField]
	[Range(0f, 1f)]
	private float swipeEdge;

	[SerializeField]
	private bool moveWithPointer = true;

	public float returningTime = 0.3f;
	public LeanTweenType easeType = LeanTweenType.linear;

	[SerializeField]
	private bool positiveSwipe = true;

	[SerializeField]
	private bool negativeSwipe = true;

	[SerializeField]
	private bool swipeOnPoinerUp = true;

	public float WorldEdge;

	public OnPointerDown onPointerDown;
	public OnPointerMove onPointerMove;
	public OnSwipe onSwipe;
	public OnPointerUpDelegate onPointerUp;

	bool dragStarted;

	Vector3 originalPos;
	/// <summary>
	/// Swipe threshold compared with the drag offset: WorldEdge as given, or swipeEdge times the
	/// rect size; for example, width 800 and swipeEdge 0.25 give 200.
	/// </summary>
	float swipeEdgeAbs;
	bool ApplySwipe;
	/// <summary>
	/// True while the return tween runs; it blocks drag handling and keeps originalPos from being
	/// replaced by a mid-tween position.
	/// </summary>
	bool returning;
	int swipeDirection;

	void Start()
	{
		if(useWorldEdge)
		{
			swipeEdgeAbs = WorldEdge;
		}
		else
		{
			if(axis == SwipeAxis.Gorizontal)
			{
				swipeEdgeAbs = (transform as RectTransform).rect.width * swipeEdge;
			}
			else
			{
				swipeEdgeAbs = (transform as RectTransform).rect.height * swipeEdge;
			}
		}
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		dragStarted = true;

		if(onPointerDown != null)
		{
			onPointerDown(eventData);
		}

		if(!returning)
		{
			originalPos = (transform as RectTransform).anchoredPosition3D;
		}
		swipeDirection = 0;
		ApplySwipe = false;
	}

	private void MoveX(float x)
	{
		Vector3 localPos = (transform as RectTransform).anchoredPosition3D;
		localPos.x = originalPos.x + x;

		(transform as RectTransform).anchoredPosition3D = localPos;
	}

	private void MoveY(float y)
	{
		Vector3 localPos = (transform as RectTransform).anchoredPosition3D;
		localPos.y = originalPos.y + y;
		
		(transform as RectTransform).anchoredPosition3D = localPos;
	}

	public void OnDrag(PointerEventData eventData)
	{
		if(!dragStarted)
		{
			return;
		}

		if(returning)
		{ 
			return;
		}

		// Offset from the press point in screen coordinates. Moves are applied relative to
		// originalPos, not accumulated per event.
		Vector3 drag = eventData.position - eventData.pressPosition;
		if(axis == SwipeAxis.Gorizontal)
		{
			if(positiveSwipe)
			{
				// Below the threshold the swipe is cancelled again, so dragging back after
				// crossing the edge undoes it.
				if(drag.x < swipeEdgeAbs && drag.x >= 0)
				{
					ApplySwipe = false;

					if(moveWithPointer)
					{
						MoveX(drag.x);
					}

					if(onPointerMove != null)
					{
						onPointerMove(drag);
					}
				}
				else if(drag.x >= swipeEdgeAbs)
				{
					// With swipeOnPoinerUp off, onSwipe is raised on every drag event that stays
					// beyond the edge, not only the first.
					if(onSwipe != null && !swipeOnPoinerUp)
					{
						onSwipe(1);
					}

					swipeDirection = 1;
					ApplySwipe = true;
				}
			}

			if(negativeSwipe)
			{
				// A drag of exactly 0 matches both the positive and the negative branch; both only
				// move the element and clear ApplySwipe.
				if(Mathf.Abs(drag.x) < swipeEdgeAbs && drag.x <= 0)
				{
					ApplySwipe = false;
					
					if(moveWithPointer)
					{
						MoveX(drag.x);
					}
					
					if(onPointerMove != null)
					{
						onPointerMove(drag);
					}
				}
				else if(drag.x <= -swipeEdgeAbs)
				{
					if(onSwipe != null && !swipeOnPoinerUp)
					{
						onSwipe(-1);
					}

					swipeDirection = -1;
					ApplySwipe = true;
				}
			}
		}
		else if(axis == SwipeAxis.Vertical)
		{
			if(positiveSwipe)
			{
				if(drag.y < swipeEdgeAbs && drag.y >= 0)
				{
					ApplySwipe = false;
					
					if(moveWithPointer)
					{
						MoveY(drag.y);
					}

					if(onPointerMove != null)
					{
						onPointerMove(drag);
					}
				}
				else if(drag.y >= swipeEdgeAbs)
				{
					if(onSwipe != null && !swipeOnPoinerUp)
					{
						onSwipe(1);
					}

					swipeDirection = 1;
					ApplySwipe = true;
				}
			}

			if(negativeSwipe)
			{
				if(Mathf.Abs(drag.y) < swipeEdgeAbs && drag.y <= 0)
				{
					ApplySwipe = false;
					
					if(moveWithPointer)
					{
						MoveY(drag.y);
					}

					if(onPointerMove != null)
					{
						onPointerMove(drag);
					}
				}
				else if(drag.y <= -swipeEdgeAbs)
				{
					if(onSwipe != null && !swipeOnPoinerUp)
					{
						onSwipe(-1);
					}

					swipeDirection = -1;
					ApplySwipe = true;
				}
			}
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if(!dragStarted)
		{
			return;
		}

		dragStarted = false;

		if(ApplySwipe && swipeOnPoinerUp && onSwipe != null)
		{
			onSwipe(swipeDirection);
		}

		// After a swipe the element is left at its last followed position; only a drag that ended
		// without a swipe returns to originalPos.
		if(!ApplySwipe && moveWithPointer)
		{
			LeanTween.move(transform as RectTransform, originalPos, returningTime).setOnComplete(onReturningComplete).setEase(easeType);
			returning = true;
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if(onPointerUp != null)
		{
			onPointerUp(ApplySwipe, returningTime, easeType);
		}
	}

	void onReturningComplete()
	{
		returning = false;
	}
}
