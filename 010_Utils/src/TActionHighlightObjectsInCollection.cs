/*
 * Tutorial action that turns the Highlight effect on or off for each game object in the tutorial
 * object collection, depending on the Inspector choice.
 */
using System.Collections.Generic;
using UnityEngine;

public class TActionHighlightObjectsInCollection : TutorialActionBase
{
	private enum HighlightAction
	{
		Show,
		Hide
	}
	
	[SerializeField] private HighlightAction highlightAction;

	public override void Execute ()
	{
		ICollection<ObvoNexGameObject> gameObjects = TutorialManager.Instance.GetObjectsCollection();

		// Every object in the collection gets the same branch. An empty collection does nothing.
		foreach(ObvoNexGameObject gameObjRef in gameObjects)
		{
			ObjectEffectsParentObject objectEffects = gameObjRef.GetObjectEffects();
			if(highlightAction == HighlightAction.Show)
			{
				objectEffects.ActivateEffect(typeof(Highlight), 0.0f, 0.0f, 0.0f);
			}
			else
			{
				objectEffects.DeactivateEffect(typeof(Highlight));
			}
		}
	}
}
