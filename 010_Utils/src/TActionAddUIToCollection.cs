/*
 * Tutorial action that looks up a UI link by scene name, with no owner object, and adds it to the
 * tutorial UI collection when found.
 */
using UnityEngine;

public class TActionAddUIToCollection : TutorialActionBase 
{
	[SerializeField]
	private HCString controlNameInScene;

	public override void Execute()
	{
		UITutorialLink link = UITutorialLinkRegister.Instance.GetLink(controlNameInScene.internalString, null);
		if(link != null)
		{
			TutorialManager.Instance.AddToUICollection(link);
		}
	}
}
