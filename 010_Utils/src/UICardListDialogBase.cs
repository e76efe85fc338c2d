/*
 * Base dialog for a card library spread over several panels of slot widgets. Subclasses supply the
 * panels, the card ids and the per-card counts. OnStart creates enough empty slots for every known
 * card description. OnShow sorts the library cards and assigns them to slots, marking used slots
 * with m_inUse. UpdateLibCardsState and FilterCards act only on in-use slots. m_selectedLibSlot
 * tracks one glowing selected slot, which GetSelectedCardID and IsActiveCardCanBeSold read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public abstract class UICardListDialogBase : UIDialogBase
{
	[SerializeField]
	protected GlobalEvents m_eventBeforeCardDrag;

	[SerializeField]
	protected GlobalEvents m_eventAfterCardDrag;

	[SerializeField]
	protected GlobalEvents m_eventCardTap;

	[SerializeField]
	private HudCardController m_cardPrefab;

	[SerializeField]
	private LibCardBackController m_cardBackController;

	/// <summary>
	/// Applies to the stub slots built in PrepareLibCardStubs.
	/// </summary>
	[SerializeField]
	protected bool m_cardCanBeDragged = true;

	protected HCPlayerProfileCards m_profileCards;

	/// <summary>
	/// Holds the slot object, which carries LibCardBackController, not the card itself. It stays
	/// null until SelectCard runs.
	/// </summary>
	protected GameObject m_selectedLibSlot;

	/// <summary>
	/// FilterCards reads these filter fields; nothing in this class sets them.
	/// </summary>
	protected bool m_filterByPhase;

	protected int m_filterPhaseNum;

	protected bool m_filterByType;

	protected CardDescription.Type m_filterType;

	private static CompareCardPhaseByIds s_compareCardPhaseById = new CompareCardPhaseByIds();

	/// <summary>
	/// Orders cards in FillCardsLib before they are spread over the panels.
	/// </summary>
	private static CompareCardPhaseByDescription s_compareCardPhaseByDescr = new CompareCardPhaseByDescription();

	/// <summary>
	/// Count shown on a slot's card back; 0 or less disables dragging in UpdateLibCardsState.
	/// </summary>
	protected abstract int GetCardsCountToShow(string cardId);

	protected abstract IEnumerable<Transform> EnumerateCardPanels();

	protected abstract Transform GetCardPanel(int panelNum);

	protected abstract int CardPanelsCount { get; }

	public abstract int GetCountCardsCanBeSold();

	protected abstract void OnCardsFiltered();

	protected abstract IEnumerable<string> GetCardLibIdsEnumerable();

	protected abstract int GetCardLibIdsCount();

	protected override void OnAwake()
	{
		m_profileCards = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCards>();
		m_selectedLibSlot = null;
	}

	protected override void OnShow()
	{
		FillCardsLib();
	}

	protected override void OnHide()
	{
	}

	/// <summary>
	/// Copies src and sets its description again. It adds UIDeckCardInfo if missing, then either
	/// wires drag events or destroys DragMe at the end of the frame. Unlike AddCardToPanel, it
	/// neither parents the copy nor adds a tap sender.
	/// </summary>
	protected HudCardController CloneCardController(HudCardController src, bool isInDeck, bool enableDrag)
	{
		GameObject gameObject = Object.Instantiate(src.gameObject);
		HudCardController clonedCard = gameObject.GetComponent<HudCardController>();
		clonedCard.SetCard(src.Description);
		UIDeckCardInfo uIDeckCardInfo = gameObject.GetComponent<UIDeckCardInfo>();
		if (uIDeckCardInfo == null)
		{
			uIDeckCardInfo = gameObject.AddComponent<UIDeckCardInfo>();
		}
		uIDeckCardInfo.IsInDeck = isInDeck;
		DragMe dragMe = gameObject.GetComponent<DragMe>();
		if (enableDrag)
		{
			// Begin and end drag are silenced, and only this dialog's before and after drag events
			// are raised.
			dragMe.onBeginDragEvent = GlobalEvents.NoEvent;
			dragMe.onEndDragEvent = GlobalEvents.NoEvent;
			dragMe.onAfterDragEvent = m_eventAfterCardDrag;
			dragMe.onBeforeDragEvent = m_eventBeforeCardDrag;
		}
		else
		{
			Object.Destroy(dragMe);
		}
		return clonedCard;
	}

	/// <summary>
	/// Creates a card from the prefab under parent and, when center is set, pins its pivot and
	/// anchors to the middle. It adds a tap sender raising m_eventCardTap. A null cardId leaves the
	/// card without a description, which is how stubs are made.
	/// </summary>
	protected HudCardController AddCardToPanel(RectTransform parent, string cardId, bool center, bool deck, bool enableDarg = true)
	{
		GameObject gameObject = Object.Instantiate(m_cardPrefab.gameObject);
		gameObject.transform.SetParent(parent.transform);
		RectTransform cardRect = gameObject.GetComponent<RectTransform>();
		if (center)
		{
			Vector2 vector = new Vector2(0.5f, 0.5f);
			cardRect.pivot = vector;
			cardRect.anchorMax = vector;
			cardRect.anchorMin = vector;
		}
		cardRect.anchoredPosition = Vector2.zero;
		gameObject.transform.localScale = Vector3.one;
		UIDeckCardInfo uIDeckCardInfo = gameObject.GetComponent<UIDeckCardInfo>();
		if (uIDeckCardInfo == null)
		{
			uIDeckCardInfo = gameObject.AddComponent<UIDeckCardInfo>();
		}
		uIDeckCardInfo.IsInDeck = deck;
		DragMe dragMe = gameObject.GetComponent<DragMe>();
		if (enableDarg)
		{
			dragMe.onBeginDragEvent = GlobalEvents.NoEvent;
			dragMe.onEndDragEvent = GlobalEvents.NoEvent;
			dragMe.onAfterDragEvent = m_eventAfterCardDrag;
			dragMe.onBeforeDragEvent = m_eventBeforeCardDrag;
		}
		else
		{
			Object.Destroy(dragMe);
		}
		UIEventSender uIEventSender = gameObject.AddComponent<UIEventSender>();
		uIEventSender.m_eventToSend = m_eventCardTap;
		HudCardController cardController = gameObject.GetComponent<HudCardController>();
		if (cardId != null)
		{
			CardDescription cardDescriptionById = CardDescriptionsController.GetCardDescriptionById(cardId);
			cardController.SetCard(cardDescriptionById);
		}
		return cardController;
	}

	/// <summary>
	/// Requires GetCardLibIdsCount to equal the number of ids enumerated, since the array is sized
	/// by it. Per-panel capacity is the card count rounded up to a multiple of the panel count,
	/// divided by the panel count. For example, 10 cards on 3 panels pad to 12, giving 4 per panel,
	/// so the panels receive 4, 4 and 2 cards.
	/// </summary>
	protected void FillCardsLib()
	{
		int libWidgetCount = CountLibCardWidgets();
		IEnumerable<string> cardLibIdsEnumerable = GetCardLibIdsEnumerable();
		CardDescription[] array = new CardDescription[GetCardLibIdsCount()];
		int fillIndex = 0;
		foreach (string item in cardLibIdsEnumerable)
		{
			array[fillIndex++] = CardDescriptionsController.GetCardDescriptionById(item);
		}
		Array.Sort(array, s_compareCardPhaseByDescr);
		int paddedCardCount = array.Length;
		int remainder = array.Length % CardPanelsCount;
		if (remainder != 0)
		{
			paddedCardCount += CardPanelsCount - remainder;
		}
		int cardsPerPanel = paddedCardCount / CardPanelsCount;
		int cardIndex = 0;
		for (int i = 0; i < CardPanelsCount; i++)
		{
			Transform transform = GetCardPanel(i).transform;
			for (int j = 0; j < transform.GetChildCount(); j++)
			{
				Transform child = transform.GetChild(j);
				HudCardController componentInChildren = child.GetComponentInChildren<HudCardController>();
				// Slots past the per-panel capacity or after the last card are hidden and marked
				// not in use.
				if (cardIndex >= array.Length || j >= cardsPerPanel)
				{
					componentInChildren.m_inUse = false;
					child.gameObject.SetActive(false);
					continue;
				}
				componentInChildren.m_inUse = true;
				child.gameObject.SetActive(true);
				componentInChildren.SetCard(array[cardIndex++]);
			}
		}
	}

	/// <summary>
	/// Each slot is expected to carry a LibCardBackController on itself and a card in its children.
	/// Slots not in use are skipped, and DragMe is enabled only when the count is positive.
	/// </summary>
	public void UpdateLibCardsState()
	{
		foreach (RectTransform item in EnumerateCardPanels())
		{
			foreach (Transform item2 in item.transform)
			{
				LibCardBackController component = item2.GetComponent<LibCardBackController>();
				HudCardController componentInChildren = item2.GetComponentInChildren<HudCardController>();
				if (!componentInChildren.m_inUse)
				{
					continue;
				}
				int cardsCountToShow = GetCardsCountToShow(componentInChildren.cardId);
				component.CardsCount = cardsCountToShow;
				DragMe componentInChildren2 = item2.GetComponentInChildren<DragMe>();
				if (componentInChildren2 != null)
				{
					if (cardsCountToShow <= 0)
					{
						componentInChildren2.enabled = false;
					}
					else
					{
						componentInChildren2.enabled = true;
					}
				}
			}
		}
	}

	public void FilterCards()
	{
		foreach (Transform item in EnumerateCardPanels())
		{
			foreach (Transform item2 in item)
			{
				HudCardController componentInChildren = GameObjectUtils.GetComponentInChildren<HudCardController>(item2.gameObject);
				bool matchesPhase = true;
				bool matchesType = true;
				// A filter that is switched off counts as a match, but a slot not in use is never
				// shown.
				if (m_filterByPhase && componentInChildren.m_inUse)
				{
					matchesPhase = ((componentInChildren.Description.phase == m_filterPhaseNum) ? true : false);
				}
				else
				{
					matchesPhase = true;
				}
				if (m_filterByType && componentInChildren.m_inUse)
				{
					matchesType = ((componentInChildren.Description.cardType == m_filterType) ? true : false);
				}
				else
				{
					matchesType = true;
				}
				bool visible = matchesPhase && matchesType && componentInChildren.m_inUse;
				// SetActive is called only when visibility actually changes; the subclass hook
				// runs after every slot is updated.
				if (visible != item2.gameObject.active)
				{
					item2.gameObject.SetActive(visible);
				}
			}
		}
		OnCardsFiltered();
	}

	public string GetSelectedCardID()
	{
		if (m_selectedLibSlot == null)
		{
			return null;
		}
		return m_selectedLibSlot.GetComponentInChildren<HudCardController>().cardId;
	}

	public bool IsActiveCardCanBeSold()
	{
		// Reads m_selectedLibSlot directly, so a slot must already be selected.
		if (GetCountCardsCanBeSold() <= 0 || !m_selectedLibSlot.activeInHierarchy)
		{
			return false;
		}
		return true;
	}

	protected void SelectCard(GameObject libSlot)
	{
		LibCardBackController component = libSlot.GetComponent<LibCardBackController>();
		// Reselecting the current slot, or a slot without LibCardBackController, changes nothing.
		// Otherwise the glow moves from the old slot to the new one.
		if (m_selectedLibSlot == libSlot || component == null)
		{
			return;
		}
		if (m_selectedLibSlot != null)
		{
			m_selectedLibSlot.GetComponent<LibCardBackController>().IsGlowing = false;
		}
		component.IsGlowing = true;
		m_selectedLibSlot = libSlot;
	}

	protected int CountLibCardWidgets()
	{
		int num = 0;
		foreach (Transform item in EnumerateCardPanels())
		{
			num += item.GetChildCount();
		}
		return num;
	}

	protected void PrepareLibCardStubs()
	{
		// The target is the total card description count, padded to a multiple of the panel count.
		// Existing slots count first in panel order, and new ones are made only past
		// existingSlotCount, stopping at the unpadded total. For example, 10 descriptions on 3
		// panels with none existing create 4, 4 and 2 slots.
		int paddedSlotCount = GetCardLibIdsMaxCount();
		int remainder = GetCardLibIdsMaxCount() % CardPanelsCount;
		if (remainder != 0)
		{
			paddedSlotCount += CardPanelsCount - remainder;
		}
		int slotsPerPanel = paddedSlotCount / CardPanelsCount;
		int existingSlotCount = CountLibCardWidgets();
		if (existingSlotCount >= paddedSlotCount)
		{
			return;
		}
		int nameSuffix = 0;
		int slotIndex = 0;
		for (int i = 0; i < CardPanelsCount; i++)
		{
			Transform transform = GetCardPanel(i).transform;
			for (int j = 0; j < slotsPerPanel && slotIndex < GetCardLibIdsMaxCount(); j++)
			{
				if (slotIndex >= existingSlotCount)
				{
					GameObject gameObject = Object.Instantiate(m_cardBackController.gameObject);
					gameObject.transform.SetParent(transform);
					gameObject.transform.localScale = Vector3.one;
					// Each new stub gets an increasing numeric suffix appended to its name.
					gameObject.name += nameSuffix;
					nameSuffix++;
					HudCardController hudCardController = AddCardToPanel(gameObject.GetComponent<RectTransform>(), null, false, false, m_cardCanBeDragged);
					// Stubs hold a card widget without a description until FillCardsLib assigns
					// one.
					hudCardController.m_inUse = false;
				}
				slotIndex++;
			}
		}
	}

	protected override void OnStart()
	{
		// FillCardsLib only fills slots that already exist, so the slots are built here.
		PrepareLibCardStubs();
		base.OnStart();
	}

	protected int GetCardLibIdsMaxCount()
	{
		return CardDescriptionsController.GetCardDescriptionsCount();
	}
}
