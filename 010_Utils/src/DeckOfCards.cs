/*
 * Models a player's card flow. Descriptions are registered by id, turned into a deck of PlayerCard
 * entries and drawn at random into the hand: at start, on a timer through Update, or by topping up
 * in CheckCardsInHand. Hand entries are the same objects as the deck entries, and the used flag
 * marks cards that cannot be drawn again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DeckOfCards
{
	private class PlayerCard
	{
		public string cardId;
		public CardDescription cardDesc;
		public bool used;
	}

	public enum DeckMode
	{
		SixAfterSix,
		OneAfterOne
	}

	private List<CardDescription> availableCards;
	
	private int maxCardsInHand;
	private bool reusableCards;
	public float newCardTimeInterval = 5f;
	private Observer<DeckOfCards, string> onCardAdd = new Observer<DeckOfCards, string>();

	public Observer<DeckOfCards, string> OnCardAdd
	{
		get { return onCardAdd; }
	}
	public bool freeCard;
	public bool freePhaseCard;

	private float nextCardTimer;
	public int currentPhase;

	private DeckMode deckMode;
	private List<PlayerCard> deck;
	private List<PlayerCard> cardsInHand;

	public DeckOfCards()
	{
		availableCards = new List<CardDescription>();
		deck = new List<PlayerCard>();
		cardsInHand = new List<PlayerCard>();
		nextCardTimer = 0;
		freeCard = false;
		currentPhase = 1;
	}

	private PlayerCard CreateCard(CardDescription card)
	{
		// Each created card resets the mode to OneAfterOne, so SetMode takes effect only if it is
		// called after the deck is built.
		deckMode = DeckMode.OneAfterOne;

		PlayerCard playerCard = new PlayerCard();
		playerCard.cardId = card.id;
		playerCard.cardDesc = card;
		playerCard.used = false;
		return playerCard;
	}

	public void SetMode(DeckMode mode)
	{
		deckMode = mode;
	}

	public void GenerateDeck(int _cardsInDeck, int _startCradsInHand, int _maxCardsInHand, bool _reusableCards)
	{
		maxCardsInHand = _maxCardsInHand;
		reusableCards = _reusableCards;

		for (int i = 0; i < availableCards.Count; i++)
		{
			deck.Add(CreateCard(availableCards[i]));
		}

		// When more cards are requested than are available and cards are reusable, one copy of a
		// randomly chosen available card is appended; the integer Random.Range excludes its upper
		// bound.
		if (_cardsInDeck > availableCards.Count && _reusableCards)
		{
			int rnd = UnityEngine.Random.Range(0, availableCards.Count);
			deck.Add(CreateCard(availableCards[rnd]));
		}

		for (int i = 0; i < _startCradsInHand; i++)
		{
			string card = TakeFromDeck(false);
			if (card != string.Empty)
			{
				onCardAdd.RaiseEvent(this, card);
			}
		}
	}

    public void SimppleInit(List<string> cards)
    {
        // Every found description goes straight into both the deck and the hand, unmarked and
        // without raising onCardAdd. maxCardsInHand ends up equal to the number of found
        // descriptions.
        foreach (var cardID in cards)
        {
            CardDescription desc = CardDescriptionsController.GetCardDescriptionById(cardID);
            if (desc != null)
            {
                availableCards.Add(desc);
            }

            reusableCards = true;
            maxCardsInHand = availableCards.Count;
        }
        for (int i = 0; i < availableCards.Count; i++)
        {
            deck.Add(CreateCard(availableCards[i]));
        }
        for (int i = 0; i < deck.Count; i++)
        {
            cardsInHand.Add(deck[i]);
        }
    }	
	
	
	public void AddAvailableCard(string TempateName)
	{
		CardDescription desc = CardDescriptionsController.GetCardDescriptionById(TempateName);
		// Ids without a description are skipped; CreateCard later reads its id.
		if (desc != null)
		{
			availableCards.Add(desc);
		}
	}
	
	private string TakeFromDeck(bool reusable)
	{
		string takenCard = string.Empty;

		bool cardFound = false;

		// This scan confirms that an unused card exists before the random retry loop, which could
		// not end if every card were used.
		foreach (PlayerCard card in deck)
		{
			if (!card.used)
			{
				cardFound = true;
				break;
			}
		}

		if (cardFound)
		{
			bool isUnused = false;
			while (!isUnused)
			{
				int cardIndex = UnityEngine.Random.Range(0, deck.Count);

				if (!deck[cardIndex].used)
				{
					isUnused = true;
					takenCard = deck[cardIndex].cardId;

					// With reusable draws the card stays unused, so it can be drawn again and
					// appear in the hand more than once.
					if (!reusable)
					{
						deck[cardIndex].used = true;
					}

					cardsInHand.Add(deck[cardIndex]);
				}
			}
		}

		return takenCard;
	}

	public string Update(float deltaTime)
	{
		string result = string.Empty;

		nextCardTimer += deltaTime;

		if (nextCardTimer >= newCardTimeInterval)
		{
			// While the hand is full the timer keeps growing, and a card is drawn on the first
			// call after a slot frees. Example: with an interval of 5 and 7 seconds accumulated,
			// one card is drawn and 2 carry over. This returns the id without raising onCardAdd.
			if (cardsInHand.Count < maxCardsInHand)
			{
				nextCardTimer -= newCardTimeInterval;
				result = TakeFromDeck(reusableCards);
			}
		}

		return result;
	}

	public List<string> CheckCardsInHand()
	{
		List<string> cardsInHandList = null;

		switch (deckMode)
		{
			case DeckMode.SixAfterSix:
				// Refills only once the hand is empty, making up to maxCardsInHand non-reusable
				// draws.
				if (cardsInHand.Count <= 0)
				{
					for (int i = 0; i < maxCardsInHand; i++)
					{
						string insertedCard = TakeFromDeck(false);
						if (insertedCard != string.Empty)
						{
							onCardAdd.RaiseEvent(this, insertedCard);
						}
					}
				}
				break;
			case DeckMode.OneAfterOne:
				bool empty = false;

				while (cardsInHand.Count < maxCardsInHand && !empty)
				{
					string insertedCard = TakeFromDeck(false);
					if (insertedCard != string.Empty)
					{
						onCardAdd.RaiseEvent(this, insertedCard);
					}
					else
					{
						empty = true;
					}
				}
				break;
		}

		return cardsInHandList;
	}

	public bool RemoveCardFromHand(string cardId)
	{
		bool success = false;

		foreach (PlayerCard card in cardsInHand)
		{
			if (card.cardId == cardId)
			{
				// Breaking right after Remove stops the foreach from continuing over a modified
				// list, which would throw. The used flag stays set, so a removed non-reusable card
				// is not drawn again.
				cardsInHand.Remove(card);
				success = true;
				break;
			}
		}

		return success;
	}

	public List<string> GetCardsInHand()
	{
		// An empty hand gives null rather than an empty list.
		List<string> outCardsList = null;

		if (cardsInHand.Count > 0)
		{
			outCardsList = new List<string>();

			foreach (PlayerCard playerCard in cardsInHand)
			{
				outCardsList.Add(playerCard.cardId);
			}
		}

		return outCardsList;
	}
}
