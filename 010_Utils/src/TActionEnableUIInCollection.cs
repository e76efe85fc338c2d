/*
 * Tutorial action that enables or disables every UI link in the collection, depending on the
 * Inspector choice.
 */
using UnityEngine;

public class TActionEnableUIInCollection : TutorialActionBase
{
	private enum EnableAction
	{
		Enable,
		Disable
	}
	
	[SerializeField]
	private EnableAction enableAction;

	public override void Execute ()
	{
		foreach(UITutorialLink link in TutorialManager.Instance.GetUICollection())
		{
			link.Enable(enableAction == EnableAction.Enable);
		}
	}
}
