/*
 * Tutorial condition that is true once the deck editor's deck holds at least count cards.
 */
using UnityEngine;
using System.Collections.Generic;

public class TActivatorCardsCountInDeck : TutorialActivatorBase
{
	[SerializeField] private int count;
	private UIDeckEditorEx deckEditor;

	protected override bool CheckCondition ()
	{
		// The editor is looked up again on every check.
		deckEditor = GameObject.FindObjectOfType<UIDeckEditorEx>(); 
		List<string> cards = deckEditor.GetCardsInDeck();
		
		return cards.Count >= count;
	}
}
