/*
 * Tutorial action that shows or removes the highlight on every UI link in the collection,
 * depending on the Inspector choice.
 */
using UnityEngine;

public class TActionHighlightUIInCollection : TutorialActionBase
{
	private enum HighlightAction
	{
		Show,
		Hide
	}
	
	[SerializeField] private HighlightAction highlightAction;

	public override void Execute ()
	{
		foreach(UITutorialLink link in TutorialManager.Instance.GetUICollection())
		{
			link.Highlight(highlightAction == HighlightAction.Show);
		}
	}
}
