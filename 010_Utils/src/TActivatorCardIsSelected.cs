/*
 * Tutorial condition that is true while the card panel's selected card id equals the configured
 * id.
 */
using UnityEngine;

public class TActivatorCardIsSelected : TutorialActivatorBase
{
	private HudCardPanelController cardPanelController;
	[SerializeField] private HCString cardId;
	
	/// <summary>
	/// The panel is cached once after the base Start, so later checks do not search the scene.
	/// </summary>
	protected override void Start() 
	{
		base.Start();
		
		cardPanelController = GameObject.FindObjectOfType<HudCardPanelController>();
	}

	protected override bool CheckCondition ()
	{
		return (cardPanelController.GetSelectedCardId() == cardId.internalString);
	}
}
