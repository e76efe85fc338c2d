/*
 * The main-screen deck strip. Awake creates the big-card dialog. Start builds one UIMainMenuCard
 * slot per ApplicationSettings.cardsInDeck, links each slot back here, and runs Refresh. Refresh
 * runs again on every DeckCardsChanged event and fills the slots from the filtered deck, then
 * updates the count labels. A double tap on a slot reaches DoubleClickDetect, which opens the
 * dialog at that card's position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMainScreenDeck : MonoBehaviour
{
	[SerializeField]
	private GameObject 		cardsContainer = null;
	[SerializeField]
	private GameObject 		cardsPrefab = null;
	[SerializeField]
	private Text 			currentCount;
	[SerializeField]
	private Text 			maxCount;

	[SerializeField]
	private GameObject 					bigCardRoot = null;
	[SerializeField]
	private UILibraryShowBigCard 	bigCardDialogPrefab = null;

	private List <UIMainMenuCard>		mmCards;
	private UILibraryShowBigCard	bigCardDialog = null;

	void Awake()
	{
		bigCardDialog = UIUtils.CreateUIElementFromPrefab(bigCardDialogPrefab.gameObject, bigCardRoot, string.Empty).GetComponent<UILibraryShowBigCard>();
	}

	void Start()
	{
		// The subscription is made in Start and removed in OnDestroy.
		EventManager.Subsribe(GlobalEvents.DeckCardsChanged, OnCardsChanged);

		mmCards = new List<UIMainMenuCard> ();
		
		// A slot whose prefab lacks UIMainMenuCard is skipped, so mmCards can hold fewer than
		// cardsInDeck entries. UpdateList checks its Count for that reason.
		for (int ti = 0; ti < ApplicationSettings.cardsInDeck; ti++) 
		{
			GameObject go = UIUtils.CreateUIElementFromPrefab(cardsPrefab, cardsContainer, string.Empty);

			if (go != null) 
			{
				UIMainMenuCard mmCard = go.GetComponent<UIMainMenuCard>();

				if (mmCard != null)
				{
					mmCard.Init(this);
					mmCards.Add(mmCard);
				}
			}
		}

		Refresh ();
	}

	void OnDestroy()
	{
		EventManager.Unsubsribe(GlobalEvents.DeckCardsChanged, OnCardsChanged);
	} 

	private void UpdateCounts()
	{
		HCPlayerProfileCards pc = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCards> ();
		
		if (pc != null) {
			// The current count comes from the filtered deck and is left unchanged when the
			// profile component is missing. The max count is always written.
			List<string>deck = pc.GetFilteredDeck ();
			currentCount.text = deck.Count.ToString ();
		}
		
		maxCount.text = ApplicationSettings.cardsInDeck.ToString ();
	}

	private void OnCardsChanged(System.Object param)
	{
		Refresh ();
	}

	private void Refresh()
	{
		UpdateList ();
		UpdateCounts ();
	}
	
	private void UpdateList()
	{
		HCPlayerProfileCards pc = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCards> ();
		
		if (pc != null) {
			List<string>deck = pc.GetFilteredDeck();

			// Extra slots receive null and hide themselves. For example, 3 deck ids with
			// cardsInDeck 5 fill slots 0 to 2 and hide slots 3 and 4.
			for (int ti = 0; ti < ApplicationSettings.cardsInDeck; ti++) 
			{
				string cardId = null;

				if (deck.Count > ti) {
					cardId = deck[ti];
				}

				if (mmCards.Count > ti) {
					mmCards[ti].SetCardId(cardId);
				}
			}
		}
	}

	public void DoubleClickDetect(Vector3 coord, string CardId)
	{
		if (bigCardDialog != null)
		{
			bigCardDialog.ShowDialog(coord, CardId);
		}
	}
}
