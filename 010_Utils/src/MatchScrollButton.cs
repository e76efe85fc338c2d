/*
 * On pointer up, a press that moved no more than clickEdge counts as a click. It steps the linked
 * ScrollRectSnap up when direction is 1, and down otherwise.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class MatchScrollButton : MonoBehaviour {

	[SerializeField]
	private ScrollRectSnap scroll;
	[SerializeField]
	private int direction = 1;
	[SerializeField]
	private float clickEdge = 100F;

	public void OnPointerUp(BaseEventData data)
	{
		PointerEventData pointer = data as PointerEventData;
		if ((pointer.position - pointer.pressPosition).magnitude <= clickEdge)
		{
			if (direction == 1)
			{
				scroll.ScrollUp();
			}
			else
			{
				scroll.ScrollDown();
			}
		}
	}

}
