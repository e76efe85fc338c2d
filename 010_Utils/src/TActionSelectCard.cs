/*
 * Tutorial action that selects a card, by id and index, on the in-battle card panel.
 */
using UnityEngine;

public class TActionSelectCard : TutorialActionBase
{
	[SerializeField] private HCString cardId;
	[SerializeField] private int cardIndex;
	private HudCardPanelController cardPanelController;
	
	/// <summary>
	/// The panel is looked up once here, so it must already be in the scene when Start runs.
	/// </summary>
	protected override void Start() 
	{
		base.Start();
		
		cardPanelController = GameObject.FindObjectOfType<HudCardPanelController>();
	}

	public override void Execute ()
	{
		cardPanelController.SelectCard(cardId.internalString, cardIndex);
	}
}
