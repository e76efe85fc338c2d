/*
 * Tutorial condition that checks the deck editor's cards against minimum counts per rarity, where
 * array index i is the rarity's integer value.
 */
using System.Collections.Generic;
using UnityEngine;

public class TActivatorCardsInDeck : TutorialActivatorBase
{
	[SerializeField] private int[] countByRarity;
	private UIDeckEditorEx deckEditor;
	
	protected override bool CheckCondition ()
	{
		deckEditor = GameObject.FindObjectOfType<UIDeckEditorEx>(); 
		List<string> cardsInEditor = deckEditor.GetCardsInDeck();
		// Maps rarity value to the number of deck cards of that rarity.
		Dictionary<int, int> cardsInEditorMap = new Dictionary<int, int>();
		for(int i = 0; i < cardsInEditor.Count; i++)
		{
			CardDescription cardDescr = CardDescriptionsController.GetCardDescriptionById(cardsInEditor[i]);
			int cardsCount = 0;
			if(cardsInEditorMap.TryGetValue((int)(cardDescr.rarity), out cardsCount))
			{
				cardsCount++;
				cardsInEditorMap[((int)(cardDescr.rarity))] = cardsCount;
			}
			else
			{
				cardsInEditorMap.Add((int)(cardDescr.rarity), 1);
			}
		}
		
		bool result = true;
		// Example: countByRarity {2, 1} with three rarity-0 cards and no rarity-1 card gives 3 >=
		// 2 for i=0, then 0 < 1 for i=1, so the result is false. An empty array gives true.
		for(int i = 0; i < countByRarity.Length; i++)
		{
			int tempCount = 0;
			// A rarity with no cards leaves tempCount at 0.
			cardsInEditorMap.TryGetValue(i, out tempCount);
			if(tempCount < countByRarity[i])
			{
				result = false;
				break;
			}
		}
		
		return result;
	}
}
