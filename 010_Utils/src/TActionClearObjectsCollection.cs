/*
 * Tutorial action that empties the tutorial manager's objects collection.
 */
using UnityEngine;

public class TActionClearObjectsCollection : TutorialActionBase 
{
	public override void Execute()
	{
		TutorialManager.Instance.ClearObjectsCollection();
	}
}
