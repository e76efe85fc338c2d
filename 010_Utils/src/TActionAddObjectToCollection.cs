using UnityEngine;

public class TActionAddObjectToCollection : TutorialActionBase 
{
	[SerializeField]
	WeakObjectMarkerLink objectToAdd;

	public override void Execute()
	{
		// Objects without ObvoNexGameObject are skipped without an error.
		ObvoNexGameObject sgo = objectToAdd.LinkedMarker.GetComponent<ObvoNexGameObject>();
		if(sgo != null)
		{
			TutorialManager.Instance.AddToObjectsCollection(sgo);
		}
	}
}
