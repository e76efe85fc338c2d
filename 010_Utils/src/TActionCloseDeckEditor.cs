/*
 * Tutorial action that closes the scene's deck editor through its OK handler, passing null.
 */
using UnityEngine;



public class TActionCloseDeckEditor : TutorialActionBase 
{
	public override void Execute()
	{
		var deckEditor = FindObjectOfType<UIDeckEditorEx>();
		deckEditor.OnOK(null);
	}
}
