/*
 * Lets the player build a deck by moving cards between a library panel and a deck panel made of
 * fixed stub slots, then saves the result to the player profile. The deck panel holds
 * ApplicationSettings.cardsInDeck stub children that are created once on awake. A slot counts as
 * filled when it has a child card, and every deck count is found by walking those slots. Drag,
 * drop, tap and button events arrive through EventManager subscriptions made in OnStart and
 * removed in OnWindowDestroy. After each change, OnCardCountChanged rebuilds m_deckCardsCount,
 * which GetCardsCountToShow and GetCountCardsCanBeSold subtract from the profile's owned counts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class UIDeckEditor : UICardListDialogBase
{
	[SerializeField]
	private UICardStub m_cardStubPrefab;

	[SerializeField]
	private RectTransform m_deckCardsPanel;

	[SerializeField]
	private RectTransform m_libCardsPanel;

	[SerializeField]
	private Text m_cardsInDeckText;

	[SerializeField]
	private Text m_maxCardsInDeckText;

	[SerializeField]
	private GameObject m_sellCardButton;

	[SerializeField]
	private GameObject[] m_filterPhaseIcons;

	[SerializeField]
	private GameObject[] m_filterTypeIcons;

	/// <summary>
	/// Maps each card id to the number of copies sitting in deck slots. OnCardCountChanged rebuilds
	/// it from scratch, so it is only current after that has run following a change.
	/// </summary>
	private Dictionary<string, int> m_deckCardsCount;

	public UIDeckEditor()
	{
		this.m_deckCardsCount = new Dictionary<string, int>();
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		this.m_selectedLibSlot = null;
		// Most methods below read m_profileCards, so it has to be set before the stubs are used or
		// the window is shown.
		this.m_profileCards = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCards>();
		this.m_maxCardsInDeckText.text = ApplicationSettings.cardsInDeck.ToString();
		// Stubs are created once. OnShow fills them and OnHide empties them but keeps them, so the
		// slot count stays at cardsInDeck.
		this.AddStubsToDeck();
	}

	protected override void OnStart()
	{
		base.OnStart();
		EventManager.Subsribe(GlobalEvents.DeckEditorOnOK, new Action<object>(this.OnOK));
		EventManager.Subsribe(GlobalEvents.DeckEditorDropOnDeck, new Action<object>(this.OnDropOnDeck));
		EventManager.Subsribe(GlobalEvents.DeckEditorDropOnLib, new Action<object>(this.OnDropOnLib));
		EventManager.Subsribe(GlobalEvents.DeckEditorAutoDeck, new Action<object>(this.OnAutoDeck));
		EventManager.Subsribe(GlobalEvents.DeckEditorClearDeck, new Action<object>(this.OnClearDeck));
		// Both starting a drag and tapping a card select the slot that holds it.
		EventManager.Subsribe(this.m_eventBeforeCardDrag, new Action<object>(this.OnSelectCard));
		EventManager.Subsribe(this.m_eventAfterCardDrag, new Action<object>(this.OnCardDragEnd));
		EventManager.Subsribe(this.m_eventCardTap, new Action<object>(this.OnSelectCard));
		this.UpdateSellButtonState();
	}

	protected override void OnShow()
	{
		// The deck is filled before base.OnShow runs, so m_deckCardsCount already holds the deck's
		// counts at that point.
		this.FillDeckOnShow();
		base.OnShow();
		// Both filters are reset each time the window is shown.
		this.DisablePhaseFilter();
		this.DisableTypeFilter();
	}

	protected override void OnHide()
	{
		base.OnHide();
		// Only the cards are destroyed; the empty stubs stay for the next show.
		this.ClearDeckPanel();
	}

	protected override void OnWindowDestroy()
	{
		// These new delegates compare equal to the ones passed in OnStart, because each wraps the
		// same method on the same instance.
		EventManager.Unsubsribe(GlobalEvents.DeckEditorOnOK, new Action<object>(this.OnOK));
		EventManager.Unsubsribe(GlobalEvents.DeckEditorDropOnDeck, new Action<object>(this.OnDropOnDeck));
		EventManager.Unsubsribe(GlobalEvents.DeckEditorDropOnLib, new Action<object>(this.OnDropOnLib));
		EventManager.Unsubsribe(GlobalEvents.DeckEditorAutoDeck, new Action<object>(this.OnAutoDeck));
		EventManager.Unsubsribe(GlobalEvents.DeckEditorClearDeck, new Action<object>(this.OnClearDeck));
		EventManager.Unsubsribe(this.m_eventBeforeCardDrag, new Action<object>(this.OnSelectCard));
		EventManager.Unsubsribe(this.m_eventAfterCardDrag, new Action<object>(this.OnCardDragEnd));
		EventManager.Unsubsribe(this.m_eventCardTap, new Action<object>(this.OnSelectCard));
	}

	/// <summary>
	/// The deck is saved before DeckCardsChanged is sent, so listeners read the new deck.
	/// </summary>
	private void OnOK(object param)
	{
		this.SetDeckValue();
		EventManager.SendEvent(GlobalEvents.DeckCardsChanged);
		this.CloseWindow();
	}

	/// <summary>
	/// Handles a card dropped on the deck panel. A card already in the deck snaps back. A library
	/// card is refused with a message when every slot is filled. Otherwise a clone goes into a
	/// phase-sorted slot and the original returns to its library slot. Counts aren't refreshed
	/// here; OnCardDragEnd does that when the after-drag event arrives.
	/// </summary>
	private void OnDropOnDeck(object param)
	{
		DropInformation dropInformation = param as DropInformation;
		GameObject pointerDrag = dropInformation.pointerEventData.pointerDrag;
		HudCardController draggedCard = pointerDrag.GetComponent<HudCardController>();
		UIDeckCardInfo cardInfo = pointerDrag.GetComponent<UIDeckCardInfo>();
		// Only objects carrying UIDeckCardInfo are deck-editor cards; anything else is ignored.
		if (cardInfo == null)
		{
			return;
		}
		DragMe dragMe;
		if (cardInfo.IsInDeck)
		{
			dragMe = pointerDrag.GetComponent<DragMe>();
			dragMe.restoreParent = true;
		}
		else if (this.CalcCardsInDeck() >= ApplicationSettings.cardsInDeck)
		{
			GlobalControllers.Instance.PersistentGUIController.ShowMessageBox("ID_DECK_IS_FULL", 1, null, true, null);
		}
		else
		{
			// The deck receives a clone, so the dragged library card itself is never moved into
			// the deck.
			HudCardController hudCardController = this.CloneCardController(draggedCard, true, true);
			this.InsertCardInSortedDeck(hudCardController);
			// Scale, pivot and position are reset so the clone sits centred inside its stub,
			// whatever transform it inherited from the dragged card.
			hudCardController.transform.localScale = Vector3.one;
			hudCardController.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
			hudCardController.transform.localPosition = Vector3.zero;
			dragMe = pointerDrag.GetComponent<DragMe>();
			dragMe.restoreParent = true;
		}
	}

	private void OnDropOnLib(object param)
	{
		DropInformation dropInformation = param as DropInformation;
		GameObject pointerDrag = dropInformation.pointerEventData.pointerDrag;
		HudCardController draggedCard = pointerDrag.GetComponent<HudCardController>();
		UIDeckCardInfo cardInfo = pointerDrag.GetComponent<UIDeckCardInfo>();
		// Library cards dropped back on the library need no action.
		if (cardInfo == null || !cardInfo.IsInDeck)
		{
			return;
		}
		DragMe dragMe = pointerDrag.GetComponent<DragMe>();
		// The stub being emptied is moved to the end of the deck panel, keeping filled slots in
		// front. FindAndPrepareStubToInsertCard takes the last child as its spare stub.
		if (dragMe.InitialParent != null)
		{
			dragMe.InitialParent.SetAsLastSibling();
		}
		// DestroyImmediate is used so the stub is already childless when OnCardCountChanged walks
		// the slots on the next line; Destroy would only remove the card at the end of the frame.
		UnityEngine.Object.DestroyImmediate(draggedCard.gameObject);
		AudioController.Play("select_card_deck");
		this.OnCardCountChanged();
		this.UpdateSellButtonState();
	}

	/// <summary>
	/// Returns one id per filled slot in slot order, so extra copies show up as repeated ids and
	/// empty stubs are skipped.
	/// </summary>
	public List<string> GetCardsInDeck()
	{
		List<string> list = new List<string>();
		foreach (Transform item in this.m_deckCardsPanel.transform)
		{
			HudCardController component = item.gameObject.GetComponentInChildren<HudCardController>();
			if (component != null)
			{
				list.Add(component.Description.id);
			}
		}
		return list;
	}

	public void SetDeckValue()
	{
		List<string> cardsInDeck = this.GetCardsInDeck();
		this.m_profileCards.SavePlayerDeck(cardsInDeck);
	}

	private void ClearDeckPanel()
	{
		foreach (Transform item in this.m_deckCardsPanel.transform)
		{
			if (item.childCount > 0)
			{
				UnityEngine.Object.DestroyImmediate(item.GetChild(0).gameObject);
			}
		}
	}

	/// <summary>
	/// Groups the saved deck by id, sorts the distinct ids with CompareCardPhaseByIds, then fills
	/// stubs from the first slot. For example, the deck [b, a, b] gives {b:2, a:1}; if a sorts
	/// first, slots 0, 1 and 2 receive a, b and b.
	/// </summary>
	private void FillDeckOnShow()
	{
		List<string> filteredDeck = this.m_profileCards.GetFilteredDeck();
		Dictionary<string, int> dictionary = new Dictionary<string, int>();
		foreach (string item2 in filteredDeck)
		{
			if (dictionary.ContainsKey(item2))
			{
				dictionary[item2]++;
				continue;
			}
			dictionary.Add(item2, 1);
		}
		string[] cardIds = new string[dictionary.Keys.Count];
		dictionary.Keys.CopyTo(cardIds, 0);
		Array.Sort(cardIds, new CompareCardPhaseByIds());
		int slotIndex = 0;
		string[] sortedCardIds = cardIds;
		foreach (string cardId in sortedCardIds)
		{
			int copyCount = dictionary[cardId];
			for (int j = 0; j < copyCount; j++)
			{
				// slotIndex walks the stub slots in order, so copies take consecutive slots.
				this.AddCardToPanel(this.m_deckCardsPanel.transform.GetChild(slotIndex++).GetComponent<RectTransform>(), cardId, true, true, true);
			}
		}
		this.OnCardCountChanged();
	}

	private void AddStubsToDeck()
	{
		for (int i = 0; i < ApplicationSettings.cardsInDeck; i++)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(this.m_cardStubPrefab.gameObject);
			gameObject.transform.SetParent(this.m_deckCardsPanel.transform);
			gameObject.transform.localScale = Vector3.one;
			// The index is appended to the clone's name, so each stub gets a distinct name.
			gameObject.name += i;
		}
	}

	/// <summary>
	/// A slot counts as filled if it has any child at all.
	/// </summary>
	private int CalcCardsInDeck()
	{
		int num = 0;
		foreach (Transform item in this.m_deckCardsPanel.transform)
		{
			if (item.childCount > 0)
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// Puts the card into every library slot that has no HudCardController and scales each new card
	/// from zero to full size over 0.25 seconds.
	/// </summary>
	private void RestoreCardInLibView(string cardId)
	{
		foreach (Transform item in this.m_libCardsPanel.transform)
		{
			HudCardController componentInChildren = item.GetComponentInChildren<HudCardController>();
			if (componentInChildren == null)
			{
				RectTransform component = item.GetComponent<RectTransform>();
				GameObject gameObject = this.AddCardToPanel(component, cardId, false, false, true).gameObject;
				gameObject.transform.localScale = Vector3.zero;
				LeanTween.scale(gameObject, new Vector3(1f, 1f, 1f), 0.25f);
			}
		}
	}

	/// <summary>
	/// Maps each library id to the copies still available for the deck and leaves out ids with zero
	/// or fewer. OnAutoDeck calls it after emptying the deck, so only owned counts and the display
	/// cap limit the result.
	/// </summary>
	private Dictionary<string, int> MakeListOfAvailableLibCards()
	{
		Dictionary<string, int> dictionary = new Dictionary<string, int>();
		List<string> cardLibrary = this.m_profileCards.GetCardLibrary();
		foreach (string item in cardLibrary)
		{
			int cardsCountToShow = this.GetCardsCountToShow(item);
			if (cardsCountToShow > 0)
			{
				dictionary.Add(item, cardsCountToShow);
			}
		}
		return dictionary;
	}

	/// <summary>
	/// Orders by ascending phase, then by descending rarity. For example, within one phase, rarity
	/// 2 against rarity 0 gives 0 - 2 = -2, so the rarer card comes first.
	/// </summary>
	private static int CompareByPhaseAndRarity(CardDescription descr1, CardDescription descr2)
	{
		if (descr1.phase < descr2.phase)
		{
			return -1;
		}
		if (descr1.phase > descr2.phase)
		{
			return 1;
		}
		return descr2.rarity - descr1.rarity;
	}

	/// <summary>
	/// Expects cardList sorted by ascending phase and stops at the first higher phase. The sublist
	/// keeps that order, so the rarest cards of the phase come first.
	/// </summary>
	private static List<CardDescription> MakePhaseFromSorterSublist(List<CardDescription> cardList, int phase)
	{
		List<CardDescription> list = new List<CardDescription>();
		foreach (CardDescription card in cardList)
		{
			if (card.phase == phase)
			{
				list.Add(card);
			}
			else if (card.phase > phase)
			{
				break;
			}
		}
		return list;
	}

	/// <summary>
	/// Picks at random among the leading run of cards that share the first card's rarity, which is
	/// the highest remaining in the phase. For rarities r, r, s the run is 2, and Random.Range(0,
	/// 2) returns index 0 or 1. When a card's available count reaches zero it is removed from both
	/// lists. currentPhaseCardList must not be empty.
	/// </summary>
	private static void AddCardForPhase(List<string> outList, Dictionary<string, int> availableCards, List<CardDescription> cardIds, List<CardDescription> currentPhaseCardList)
	{
		CardDescription.Rarity rarity = currentPhaseCardList[0].rarity;
		int sameRarityCount = 0;
		while (sameRarityCount < currentPhaseCardList.Count && currentPhaseCardList[sameRarityCount].rarity == rarity)
		{
			sameRarityCount++;
		}
		int num = UnityEngine.Random.Range(0, sameRarityCount);
		CardDescription cardDescription = currentPhaseCardList[num];
		outList.Add(cardDescription.id);
		availableCards[cardDescription.id]--;
		if (availableCards[cardDescription.id] <= 0)
		{
			cardIds.Remove(cardDescription);
			currentPhaseCardList.Remove(cardDescription);
		}
	}

	/// <summary>
	/// Builds the auto deck from the available copies, taking from early phases first and
	/// rarest-first within each phase.
	/// </summary>
	private static List<string> MakeAutoCardList(Dictionary<string, int> availableCards, int cardsPerPhase, int maxCards)
	{
		List<string> pickedIds = new List<string>();
		List<CardDescription> remainingCards = new List<CardDescription>();
		foreach (string key in availableCards.Keys)
		{
			remainingCards.Add(CardDescriptionsController.GetCardDescriptionById(key));
		}
		// Sorting here is what lets MakePhaseFromSorterSublist and AddCardForPhase rely on phase
		// and rarity order.
		remainingCards.Sort(CompareByPhaseAndRarity);
		// Pass i gives a quota of cardsPerPhase to phase i. Quota left unused because a phase ran
		// dry spills to the later phases, so pass 1 can draw on phases 1 to 3 while pass 3 draws
		// only on phase 3.
		for (int i = 1; i <= 3 && remainingCards.Count > 0; i++)
		{
			int phaseQuota = cardsPerPhase;
			for (int j = i; j <= 3 && phaseQuota > 0 && remainingCards.Count > 0; j++)
			{
				List<CardDescription> phaseCards = MakePhaseFromSorterSublist(remainingCards, j);
				if (phaseCards.Count == 0)
				{
					continue;
				}
				while (phaseQuota-- > 0 && phaseCards.Count > 0)
				{
					AddCardForPhase(pickedIds, availableCards, remainingCards, phaseCards);
				}
			}
			// After the last pass, if its quota wasn't used up, the deck is topped up from phase 3
			// down to phase 1 until it holds maxCards picks. This is the only place maxCards is
			// checked.
			if (phaseQuota > 0 && i == 3 && remainingCards.Count > 0)
			{
				for (int phase = 3; phase >= 1 && remainingCards.Count > 0; phase--)
				{
					List<CardDescription> fillPhaseCards = MakePhaseFromSorterSublist(remainingCards, phase);
					if (fillPhaseCards.Count == 0)
					{
						continue;
					}
					while (pickedIds.Count < maxCards && fillPhaseCards.Count > 0)
					{
						AddCardForPhase(pickedIds, availableCards, remainingCards, fillPhaseCards);
					}
				}
			}
		}
		return pickedIds;
	}

	private void OnAutoDeck(object param)
	{
		// Emptying the deck and recounting first makes MakeListOfAvailableLibCards count every
		// owned copy.
		this.ClearDeckPanel();
		this.OnCardCountChanged();
		Dictionary<string, int> availableCards = this.MakeListOfAvailableLibCards();
		// With 4 cards per pass, the three passes give at most 12 picks before the top-up.
		List<string> list = UIDeckEditor.MakeAutoCardList(availableCards, 4, ApplicationSettings.cardsInDeck);
		foreach (string item in list)
		{
			// Each pick gets a slot at its phase position, so the deck comes out sorted.
			Transform transform = this.FindAndPrepareStubToInsertCard(item);
			this.AddCardToPanel(transform.GetComponent<RectTransform>(), item, true, true, true);
		}
		this.OnCardCountChanged();
		this.UpdateLibCardsState();
	}

	private void OnClearDeck(object param)
	{
		this.ClearDeckPanel();
		this.OnCardCountChanged();
	}

	/// <summary>
	/// Returns -1 for an empty slot. Otherwise it returns the slot card's phase minus the new
	/// card's phase; a positive value means the slot holds a later phase.
	/// </summary>
	private static int CompareCardWithSlot(string cardId, GameObject slot)
	{
		if (slot.transform.childCount == 0)
		{
			return -1;
		}
		HudCardController component = slot.transform.GetChild(0).gameObject.GetComponent<HudCardController>();
		return component.Description.phase - CardDescriptionsController.GetCardDescriptionById(cardId).phase;
	}

	/// <summary>
	/// Puts filled slots before empty ones; a filled and an empty slot give 0 - 1 = -1. Filled
	/// slots are ordered by descending phase, because the sort uses card2.phase - card1.phase.
	/// </summary>
	private static int CompareCardPhases(GameObject card1, GameObject card2)
	{
		if (card1.transform.childCount == 0 || card2.transform.childCount == 0)
		{
			return card2.transform.childCount - card1.transform.childCount;
		}
		HudCardController card1Controller = card1.transform.GetChild(0).gameObject.GetComponent<HudCardController>();
		HudCardController card2Controller = card2.transform.GetChild(0).gameObject.GetComponent<HudCardController>();
		return card2Controller.Description.phase - card1Controller.Description.phase;
	}

	private void SortDeck()
	{
		// The children are copied out first because SetSiblingIndex reorders the very list being
		// read.
		GameObject[] array = new GameObject[this.m_deckCardsPanel.transform.childCount];
		for (int i = 0; i < this.m_deckCardsPanel.transform.childCount; i++)
		{
			array[i] = this.m_deckCardsPanel.transform.GetChild(i).gameObject;
		}
		Array.Sort(array, (GameObject card1, GameObject card2) => UIDeckEditor.CompareCardPhases(card1, card2));
		for (int j = 0; j < array.Length; j++)
		{
			array[j].transform.SetSiblingIndex(j);
		}
	}

	/// <summary>
	/// A negative owned count shows MaxCardNumToShow. Otherwise the result is owned minus copies in
	/// the deck, capped at MaxCardNumToShow. For example, with a cap of 3, owning 5 with 2 in the
	/// deck shows 3, and owning 3 with 2 in the deck shows 1. An id missing from m_deckCardsCount
	/// counts as 0.
	/// </summary>
	protected override int GetCardsCountToShow(string cardId)
	{
		int inDeckCount = 0;
		this.m_deckCardsCount.TryGetValue(cardId, out inDeckCount);
		int cardCount = this.m_profileCards.GetCardCount(cardId);
		if (cardCount < 0)
		{
			return ApplicationSettings.MaxCardNumToShow;
		}
		int availableCount = cardCount - inDeckCount;
		return (availableCount <= ApplicationSettings.MaxCardNumToShow) ? availableCount : ApplicationSettings.MaxCardNumToShow;
	}

	/// <summary>
	/// Rebuilds m_deckCardsCount and the deck counter from the slots, then refreshes the library,
	/// which depends on those counts.
	/// </summary>
	private void OnCardCountChanged()
	{
		int num = 0;
		this.m_deckCardsCount.Clear();
		foreach (Transform item in this.m_deckCardsPanel.transform)
		{
			if (item.transform.childCount <= 0)
			{
				continue;
			}
			num++;
			HudCardController component = item.transform.GetChild(0).GetComponent<HudCardController>();
			int value = 0;
			if (this.m_deckCardsCount.TryGetValue(component.cardId, out value))
			{
				value++;
				this.m_deckCardsCount[component.cardId] = value;
			}
			else
			{
				this.m_deckCardsCount.Add(component.cardId, 1);
			}
		}
		this.m_cardsInDeckText.text = this.CalcCardsInDeck().ToString();
		this.UpdateLibCardsState();
	}

	/// <summary>
	/// Walks the slots in order. The first empty slot is returned as it is. The first slot holding
	/// the same id, or a later-phase card, gets the last child moved in front of it and returns it.
	/// For example, with slots [p1, p2, p3, empty, empty], a new phase-2 card takes the stub moved
	/// to index 2, giving [p1, p2, new, p3, empty]. This relies on the last child being an empty
	/// stub.
	/// </summary>
	private Transform FindAndPrepareStubToInsertCard(string cardId)
	{
		int childCount = this.m_deckCardsPanel.transform.childCount;
		for (int i = 0; i < childCount; i++)
		{
			Transform child = this.m_deckCardsPanel.transform.GetChild(i);
			if (child.childCount == 0)
			{
				return child.transform;
			}
			HudCardController componentInChildren = child.GetComponentInChildren<HudCardController>();
			if (componentInChildren.cardId == cardId || UIDeckEditor.CompareCardWithSlot(cardId, this.m_deckCardsPanel.transform.GetChild(i).gameObject) > 0)
			{
				GameObject gameObject = this.m_deckCardsPanel.transform.GetChild(this.m_deckCardsPanel.transform.childCount - 1).gameObject;
				int siblingIndex = this.m_deckCardsPanel.transform.GetChild(i).GetSiblingIndex();
				gameObject.transform.SetSiblingIndex(siblingIndex);
				return gameObject.transform;
			}
		}
		return null;
	}

	private void InsertCardInSortedDeck(HudCardController cardController)
	{
		Transform parent = this.FindAndPrepareStubToInsertCard(cardController.cardId);
		cardController.gameObject.transform.SetParent(parent);
	}

	/// <summary>
	/// The sender is the card object; its parent is the slot to select.
	/// </summary>
	private void OnSelectCard(object sender)
	{
		GameObject card = sender as GameObject;
		GameObject slot = card.transform.parent.gameObject;
		this.SelectCard(slot);
		this.UpdateSellButtonState();
	}

	/// <summary>
	/// Counts only an active library selection. The result is owned copies minus copies in the
	/// deck, and 0 when the owned count is zero or negative. For example, owning 4 with 1 in the
	/// deck gives 3.
	/// </summary>
	public override int GetCountCardsCanBeSold()
	{
		if (this.m_selectedLibSlot == null || !this.m_selectedLibSlot.active)
		{
			return 0;
		}
		HudCardController componentInChildren = this.m_selectedLibSlot.GetComponentInChildren<HudCardController>();
		int value = 0;
		this.m_deckCardsCount.TryGetValue(componentInChildren.cardId, out value);
		int cardCount = this.m_profileCards.GetCardCount(componentInChildren.cardId);
		if (cardCount <= 0)
		{
			return 0;
		}
		return cardCount - value;
	}

	private void UpdateSellButtonState()
	{
		this.m_sellCardButton.SetActive(this.IsActiveCardCanBeSold());
	}

	public void DisablePhaseFilter()
	{
		this.m_filterByPhase = false;
		GameObject[] filterPhaseIcons = this.m_filterPhaseIcons;
		foreach (GameObject gameObject in filterPhaseIcons)
		{
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// phaseNum counts from 1, so phase 2 lights icon 1. Any other value lights no icon.
	/// </summary>
	public void EnablePhaseFilter(int phaseNum)
	{
		this.m_filterByPhase = true;
		this.m_filterPhaseNum = phaseNum;
		for (int i = 0; i < this.m_filterPhaseIcons.Length; i++)
		{
			if (i == phaseNum - 1)
			{
				this.m_filterPhaseIcons[i].SetActive(true);
			}
			else
			{
				this.m_filterPhaseIcons[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// The stored phase is returned even when the filter is off; the bool says whether it applies.
	/// </summary>
	public bool GetPhaseFilter(out int phaseNum)
	{
		phaseNum = this.m_filterPhaseNum;
		return this.m_filterByPhase;
	}

	public void DisableTypeFilter()
	{
		this.m_filterByType = false;
		GameObject[] filterTypeIcons = this.m_filterTypeIcons;
		foreach (GameObject gameObject in filterTypeIcons)
		{
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The icon index equals the type's integer value, counting from 0.
	/// </summary>
	public void EnableTypeFilter(CardDescription.Type filterType)
	{
		this.m_filterByType = true;
		this.m_filterType = filterType;
		for (int i = 0; i < this.m_filterTypeIcons.Length; i++)
		{
			if (i == (int)filterType)
			{
				this.m_filterTypeIcons[i].SetActive(true);
			}
			else
			{
				this.m_filterTypeIcons[i].SetActive(false);
			}
		}
	}

	public bool GetTypeFilter(out int typeNum)
	{
		typeNum = (int)this.m_filterType;
		return this.m_filterByType;
	}

	/// <summary>
	/// The editor has a single library panel, so panelNum is ignored below and the count is 1.
	/// </summary>
	protected override IEnumerable<Transform> EnumerateCardPanels()
	{
		yield return this.m_libCardsPanel;
	}

	protected override Transform GetCardPanel(int panelNum)
	{
		return this.m_libCardsPanel;
	}

	protected override int CardPanelsCount
	{
		get
		{
			return 1;
		}
	}

	protected override void OnCardsFiltered()
	{
		this.UpdateSellButtonState();
	}

	protected override IEnumerable<string> GetCardLibIdsEnumerable()
	{
		return this.m_profileCards.GetCardLibrary();
	}

	protected override int GetCardLibIdsCount()
	{
		return this.m_profileCards.GetCardLibrary().Count;
	}

	/// <summary>
	/// Every finished drag refreshes the counts and the sell button, whether or not the drop
	/// changed the deck.
	/// </summary>
	private void OnCardDragEnd(object param)
	{
		this.OnCardCountChanged();
		this.UpdateSellButtonState();
	}
}
