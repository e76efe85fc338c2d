/*
 * Tutorial action that adds a UI link to the tutorial manager's UI collection. The link is the one
 * named controlName on the cardIndex-th HUD card showing cardId, and the card panel is found once
 * in Start.
 */
using UnityEngine;

public class TActionAddCardUIToCollection : TutorialActionBase 
{
	[SerializeField]
	HCString controlName;
	[SerializeField]
	HCString cardId;
	[SerializeField]
	int cardIndex;
	HudCardPanelController cardPanelController;

	protected override void Start()
	{
		base.Start();
		cardPanelController = FindObjectOfType<HudCardPanelController>();
	}

	public override void Execute()
	{
		HudCardController[] controllers = cardPanelController.GetCardControllers(cardId.internalString);
		// With too few matching cards the action does nothing.
		if(controllers.Length > cardIndex)
		{
			UITutorialLink link = UITutorialLinkRegister.Instance.GetLink(controlName.internalString,
				controllers[cardIndex].gameObject);
			if(link != null)
			{
				TutorialManager.Instance.AddToUICollection(link);
			}
		}
	}
}
