/*
 * Tutorial action that empties the tutorial manager's UI collection.
 */
using UnityEngine;

public class TActionClearUICollection : TutorialActionBase 
{
	public override void Execute()
	{
		TutorialManager.Instance.ClearUICollection();
	}
}
