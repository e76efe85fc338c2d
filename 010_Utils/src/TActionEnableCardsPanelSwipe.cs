/*
 * Tutorial action that switches two components on or off together, following the serialized
 * action: the card panel hide controller and the Animation component on its game object.
 */
using UnityEngine;

public class TActionEnableCardsPanelSwipe : TutorialActionBase 
{
	enum EnambleAction
	{
		Enable,
		Disable
	}
	[SerializeField]
	EnambleAction action;

	HUDCardPanelHideController panelHideController;

	protected override void Start()
	{
		panelHideController = FindObjectOfType<HUDCardPanelHideController>();
	}

	public override void Execute()
	{
		panelHideController.enabled = action == EnambleAction.Enable;
		panelHideController.GetComponent<Animation>().enabled = action == EnambleAction.Enable;
	}
}
