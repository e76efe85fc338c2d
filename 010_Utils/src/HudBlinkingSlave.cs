/*
 * When an animation starts, turns this blinking object off if the first card back under cardsPanel
 * is Available or inactive. Without a card back, the object is left alone.
 */
using UnityEngine;

public class HudBlinkingSlave : MonoBehaviour
{
	[SerializeField]
	private RectTransform cardsPanel;

	private HudCardBackController controller;

	private void Start()
	{
		this.controller = this.cardsPanel.GetComponentInChildren<HudCardBackController>();
	}

	public void onAnimationStart()
	{
		if (this.controller != null)
		{
			if (this.controller.FrameState == HudCardBackController.CardFrameState.Available || !this.controller.gameObject.activeSelf)
			{
				base.gameObject.SetActive(false);
			}
		}
	}
}
