/*
 * Tutorial action that turns clicking on or off for the cardIndex-th HUD card showing cardId,
 * through that card's UITutorialLink. A missing component or an index beyond the matching cards
 * leaves everything untouched.
 */
using UnityEngine;

public class TActionEnableCardClick : TutorialActionBase 
{

	enum EnableAction
	{
		Enable,
		Disable
	}

	[SerializeField]
	EnableAction action;
	[SerializeField]
	HCString cardId;
	[SerializeField]
	int cardIndex;
	HudCardPanelController cardPanelController;
	protected override void Start()
	{
		cardPanelController = FindObjectOfType<HudCardPanelController>();
	}

	public override void Execute()
	{
		HudCardController[] controllers = cardPanelController.GetCardControllers(cardId.internalString);
		if(controllers.Length > cardIndex)
		{
			UITutorialLink link = controllers[cardIndex].GetComponent<UITutorialLink>();
			if(link != null)
			{
				link.Enable(action == EnableAction.Enable);
			}
		}
	}
}
