/*
 * Tutorial action that shows or hides every UI link in the collection, depending on the Inspector
 * choice.
 */
using UnityEngine;

public class TActionShowUIInCollection : TutorialActionBase
{
	private enum ShowAction
	{
		Show,
		Hide
	}
	
	[SerializeField] private ShowAction showAction;

	public override void Execute ()
	{
		foreach(UITutorialLink link in TutorialManager.Instance.GetUICollection())
		{
			link.Show(showAction == ShowAction.Show);
		}
	}
}
