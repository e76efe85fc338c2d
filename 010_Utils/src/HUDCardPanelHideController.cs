/*
 * Swaps between the card panel and a glowing placeholder panel, and does nothing while the
 * component is disabled.
 */
using UnityEngine;

public class HUDCardPanelHideController : MonoBehaviour
{
	[SerializeField]
	private RectTransform GlowingPanel;

	[SerializeField]
	private RectTransform cardsPanel;

	public void onCardPanelHide()
	{
		if (base.enabled)
		{
			this.cardsPanel.gameObject.SetActive(false);
			this.GlowingPanel.gameObject.SetActive(true);
		}
	}

	public void onCardPanelShow()
	{
		if (base.enabled)
		{
			this.cardsPanel.gameObject.SetActive(true);
			// Includes inactive children, so Cut cards that were hidden earlier are switched back
			// on.
			HudCardController[] componentsInChildren = this.cardsPanel.GetComponentsInChildren<HudCardController>(true);
			foreach (HudCardController hudCardController in componentsInChildren)
			{
				if (hudCardController.cardType == HudCardController.CardType.Cut)
				{
					hudCardController.gameObject.SetActive(true);
				}
			}
			// When the panel opens, hides the first card back found, if there is one.
			HudCardBackController componentInChildren = this.cardsPanel.GetComponentInChildren<HudCardBackController>();
			if (componentInChildren != null)
			{
				componentInChildren.gameObject.SetActive(false);
			}
			this.GlowingPanel.gameObject.SetActive(false);
		}
	}
}
