/*
 * Hides the card panel with a downward drag. The drop target is disabled during the drag. Once the
 * pointer has moved down more than hideAfter pixels from the press point, the button is disabled
 * and the HidingCardsPanel animation is played.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityExtensions;

public class HUDCardPanelHider : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IEventSystemHandler
{
	public float hideAfter = 30f;

	private bool dragStarted;

	private bool hidePanel;

	private GameObject DropPanel;

	private void Start()
	{
		Canvas canvas = base.gameObject.FindInParents<Canvas>();
		// Relies on a DropOnMe component somewhere under the parent Canvas.
		this.DropPanel = canvas.gameObject.GetComponentInChildren<DropOnMe>().gameObject;
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		this.dragStarted = true;
		this.hidePanel = false;
		this.DropPanel.SetActive(false);
	}

	public void OnDrag(PointerEventData eventData)
	{
		DebugExtension.Log(eventData.pressPosition.y - eventData.position.y);
		// Example: pressed at y 200 and now at 160, the difference of 40 exceeds the default 30,
		// so the panel hides.
		if (eventData.pressPosition.y - eventData.position.y > this.hideAfter)
		{
			DebugExtension.Log("hide");
			this.hidePanel = true;
			this.OnEndDrag(null);
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		this.DropPanel.SetActive(true);
		// The first call clears dragStarted, so the animation plays once even though the real
		// end-drag arrives later.
		if (this.dragStarted)
		{
			this.dragStarted = false;
			if (this.hidePanel)
			{
				base.GetComponent<Button>().interactable = false;
				base.GetComponent<Animation>().Play("HidingCardsPanel");
			}
		}
	}
}
