/*
 * Drop target that sends dropEvent with a DropInformation naming itself and the pointer data when
 * something is dropped on it. It tints targetImage with highlightColor while a dragged object
 * whose Image has a sprite hovers over it. It goes back to the color saved in OnEnable on exit or
 * drop.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DropOnMe : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{
	public GlobalEvents dropEvent;
	public Image targetImage;
	public Color highlightColor = Color.yellow;
	private Color normalColor;

	public void OnEnable()
	{
		if (targetImage != null)
		{
			// Saved on every enable, so a color changed while disabled becomes the new normal
			// color.
			normalColor = targetImage.color;
		}
	}

	public void OnDrop(PointerEventData data)
	{
		if (targetImage)
			targetImage.color = normalColor;

		if (dropEvent != GlobalEvents.None)
		{
			DropInformation di = new DropInformation { dropTarget = this.gameObject, pointerEventData = data };
			EventManager.SendEvent(dropEvent, di);
		}
	}

	public void OnPointerEnter(PointerEventData data)
	{
		if (targetImage == null)
			return;

		Sprite d = GetDropSprite(data);
		// Only dragged objects carrying an Image with a sprite cause the highlight.
		if (d != null)
		{
			targetImage.color = highlightColor;
		}
	}

	public void OnPointerExit(PointerEventData data)
	{
		if (targetImage == null)
			return;
		targetImage.color = normalColor;
	}

	private Sprite GetDropSprite(PointerEventData data)
	{
		var originalObj = data.pointerDrag;
		if (originalObj == null)
			return null;

		var srcImage = originalObj.GetComponent<Image>();
		if (srcImage == null)
			return null;

		return srcImage.sprite;
	}
}
