/*
 * Lets a card-panel button be dragged upward to open the panel. Pointer down records the resting
 * position, and upward moves shift the button with the finger. Passing ShowPanelEdge plays
 * ShowingCardsPanel and tweens the button to a spot 50 units lower. Releasing before that springs
 * the button back, and ButtonMooving blocks input while a tween runs.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class HUDShowCardPanelButton : MonoBehaviour
{
	public float ShowPanelEdge = 100f;

	[SerializeField]
	private Animation anim;

	private bool hideStarted;

	private bool ButtonMooving;

	private Vector3 originalPos;

	public void onPointerUp(BaseEventData data)
	{
		if (!this.hideStarted)
		{
			LeanTween.move(base.transform as RectTransform, this.originalPos, 0.3f).setOnComplete(new System.Action(this.ButtonReturningComplete)).setEase(LeanTweenType.easeOutBack);
			this.ButtonMooving = true;
		}
		else
		{
			// The release that ends an opening drag only clears the flag, leaving the button where
			// the open tween puts it.
			this.hideStarted = false;
		}
	}

	private void ButtonReturningComplete()
	{
		this.ButtonMooving = false;
	}

	public void onPointerDown(BaseEventData data)
	{
		if (!this.ButtonMooving)
		{
			// Not re-recorded during a tween, so the spring-back target is never taken mid-flight.
			this.originalPos = (base.transform as RectTransform).anchoredPosition3D;
		}
	}

	public void onPointerMove(BaseEventData data)
	{
		if (this.ButtonMooving)
		{
			return;
		}
		PointerEventData pointerEventData = data as PointerEventData;
		Vector3 vector = pointerEventData.position - pointerEventData.pressPosition;
		// With ShowPanelEdge 100, a 60-unit upward drag puts the button 60 above its resting y.
		// Downward drags are ignored.
		if (vector.y < this.ShowPanelEdge && vector.y >= 0f && !this.hideStarted)
		{
			Vector3 anchoredPosition3D = (base.transform as RectTransform).anchoredPosition3D;
			anchoredPosition3D.y = this.originalPos.y + vector.y;
			(base.transform as RectTransform).anchoredPosition3D = anchoredPosition3D;
		}
		else if (vector.y >= this.ShowPanelEdge)
		{
			this.hideStarted = true;
			this.anim.Play("ShowingCardsPanel");
			// The lowered position stays in originalPos until the next pointer down records a new
			// one.
			this.originalPos.y = this.originalPos.y - 50f;
			LeanTween.move(base.transform as RectTransform, this.originalPos, 0.5f).setOnComplete(new System.Action(this.ButtonReturningComplete));
			this.ButtonMooving = true;
		}
	}
}
