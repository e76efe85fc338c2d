/*
 * Tutorial action that holds a show or hide choice and a card id, both set in the Inspector.
 */
using UnityEngine;

public class TActionHighlightCard : TutorialActionBase
{
	private enum HighlightAction
	{
		Show,
		Hide
	}
	
	[SerializeField] private HighlightAction highlightAction;
	[SerializeField] private HCString cardId;

	public override void Execute ()
	{
	}
}
