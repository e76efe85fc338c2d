/*
 * Tutorial action that sets drag on or off for every UI link currently in the tutorial manager's
 * UI collection.
 */
using UnityEngine;
public class TActionEnableDragOnUIInCollection : TutorialActionBase 
{
	enum EnableAction
	{
		Enable,
		Disable
	}
	[SerializeField]
	EnableAction enableAction;

	public override void Execute()
	{
		var collection = TutorialManager.Instance.GetUICollection();
		foreach(var uiWithTag in collection)
		{
			uiWithTag.EnableDrag(enableAction == EnableAction.Enable);
		}
	}
}
