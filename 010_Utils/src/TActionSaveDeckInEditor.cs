/*
 * Tutorial action that finds the deck editor in the scene and stores its current deck to the
 * player profile.
 */
using UnityEngine;

public class TActionSaveDeckInEditor : TutorialActionBase
{
	public override void Execute ()
	{
		UIDeckEditorEx deckEditor = GameObject.FindObjectOfType<UIDeckEditorEx>();
		
		deckEditor.StoreDeckToProfile();
	}
}
