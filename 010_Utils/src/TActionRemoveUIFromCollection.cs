/*
 * Tutorial action that removes one named control's UI link from the tutorial UI collection.
 */
using UnityEngine;

public class TActionRemoveUIFromCollection : TutorialActionBase
{
	[SerializeField] private HCString controlNameInScene;

	public override void Execute ()
	{
		UITutorialLink link = UITutorialLinkRegister.Instance.GetLink(controlNameInScene.internalString, null);
		// A control name with no registered link is skipped silently.
		if(link != null)
		{
			TutorialManager.Instance.RemoveFromUICollection(link);
		}
	}
}
