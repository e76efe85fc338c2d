/*
 * Tutorial condition that is true when the deck editor's deck holds exactly as many cards as the
 * player's whole library.
 */
using UnityEngine;


public class TActivatorAllCardsInDeck : TutorialActivatorBase
{
	private UIDeckEditorEx deckEditor;
	
	protected override bool CheckCondition()
	{
		HCPlayerProfileCards cardProfile = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCards>();
		int allCardsCnt = cardProfile.GetAllCardsCountInLibrary();
		
		// The editor is looked up again on every check instead of being cached.
		deckEditor = GameObject.FindObjectOfType<UIDeckEditorEx>(); 
		
		return deckEditor.GetCardsInDeck().Count == allCardsCnt;
	}
}
