/*
 * Shows the player's deck as card views under this transform, with their count next to the
 * configured deck size. UpdateList rebuilds the list on Start and on each DeckCardsChanged event.
 * It counts the copies of each card ID, sorts the distinct IDs with CompareCardPhaseByIds, then
 * creates one centred view per copy, so copies of a card stay next to each other.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMainScreeDeckCardslist : MonoBehaviour
{
	[SerializeField]
	private RectTransform m_cardPrefab;

	[SerializeField]
	private Text m_cardsInDeckText;

	[SerializeField]
	private Text m_maxCardsInDeckText;

	/// <summary>
	/// Protected and null-checked in Start, so a value set beforehand is kept instead of being
	/// fetched from the profile.
	/// </summary>
	protected HCPlayerProfileCards m_profileCards;

	private void Start()
	{
		EventManager.Subsribe(GlobalEvents.DeckCardsChanged, new System.Action<object>(this.OnCardsChanged));
		if (this.m_profileCards == null)
		{
			this.m_profileCards = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCards>();
		}
		this.m_maxCardsInDeckText.text = ApplicationSettings.cardsInDeck.ToString();
		this.UpdateList();
	}

	private void OnDestroy()
	{
		EventManager.Unsubsribe(GlobalEvents.DeckCardsChanged, new System.Action<object>(this.OnCardsChanged));
	}

	private void OnCardsChanged(object param)
	{
		this.UpdateList();
	}

	private void UpdateList()
	{
		// DestroyImmediate lets the child count fall inside the loop. A deferred Destroy would
		// never end it.
		while (base.transform.GetChildCount() > 0)
		{
			UnityEngine.Object.DestroyImmediate(base.transform.GetChild(0).gameObject);
		}
		List<string> filteredDeck = this.m_profileCards.GetFilteredDeck();
		Dictionary<string, int> dictionary = new Dictionary<string, int>();
		foreach (string current in filteredDeck)
		{
			if (dictionary.ContainsKey(current))
			{
				dictionary[current] = dictionary[current] + 1;
			}
			else
			{
				dictionary.Add(current, 1);
			}
		}
		string[] cardIds = new string[dictionary.Keys.Count];
		dictionary.Keys.CopyTo(cardIds, 0);
		Array.Sort<string>(cardIds, new CompareCardPhaseByIds());
		string[] sortedCardIds = cardIds;
		for (int i = 0; i < sortedCardIds.Length; i++)
		{
			string key2 = sortedCardIds[i];
			int copyCount = dictionary[key2];
			for (int j = 0; j < copyCount; j++)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.m_cardPrefab.gameObject);
				gameObject.transform.SetParent(base.transform);
				RectTransform cardRect = gameObject.GetComponent<RectTransform>();
				Vector2 pivot = new Vector2(0.5f, 0.5f);
				cardRect.pivot = pivot;
				cardRect.anchorMax = pivot;
				cardRect.anchorMin = pivot;
				cardRect.anchoredPosition = Vector2.zero;
				gameObject.transform.localScale = Vector3.one;
				// Removing DragMe stops these display copies from being dragged out of the list.
				DragMe dragMe = gameObject.GetComponent<DragMe>();
				if (dragMe != null)
				{
					UnityEngine.Object.Destroy(dragMe);
				}
				HudCardController cardController = gameObject.GetComponent<HudCardController>();
				CardDescription cardDescriptionById = CardDescriptionsController.GetCardDescriptionById(key2);
				cardController.SetCard(cardDescriptionById);
			}
		}
		this.OnCardCountChanged();
	}

	/// <summary>
	/// The count is the number of views just built, so it equals the filtered deck's length. For
	/// example, two copies of one card and one of another show 3.
	/// </summary>
	private void OnCardCountChanged()
	{
		this.m_cardsInDeckText.text = base.transform.GetChildCount().ToString();
	}
}
