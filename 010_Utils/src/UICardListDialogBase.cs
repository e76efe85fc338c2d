using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Base for card library dialogs: lays out lib slots across several panels, fills them with sorted
/// cards, filters and selects them.
/// </summary>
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

	[SerializeField]
	protected bool m_cardCanBeDragged = true;

	protected HCPlayerProfileCards m_profileCards;

	protected GameObject m_selectedLibSlot;

	protected bool m_filterByPhase;

	protected int m_filterPhaseNum;

	protected bool m_filterByType;

	protected CardDescription.Type m_filterType;

	private static CompareCardPhaseByIds s_compareCardPhaseById = new CompareCardPhaseByIds();

	private static CompareCardPhaseByDescription s_compareCardPhaseByDescr = new CompareCardPhaseByDescription();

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
	/// Copies a card and its description; when drag is disabled the DragMe component is removed,
	/// otherwise its events are rebound to this dialog's.
	/// </summary>
	protected HudCardController CloneCardController(HudCardController src, bool isInDeck, bool enableDrag)
	{
		GameObject gameObject = Object.Instantiate(src.gameObject);
		HudCardController component = gameObject.GetComponent<HudCardController>();
		component.SetCard(src.Description);
		UIDeckCardInfo uIDeckCardInfo = gameObject.GetComponent<UIDeckCardInfo>();
		if (uIDeckCardInfo == null)
		{
			uIDeckCardInfo = gameObject.AddComponent<UIDeckCardInfo>();
		}
		uIDeckCardInfo.IsInDeck = isInDeck;
		DragMe component2 = gameObject.GetComponent<DragMe>();
		if (enableDrag)
		{
			component2.onBeginDragEvent = GlobalEvents.NoEvent;
			component2.onEndDragEvent = GlobalEvents.NoEvent;
			component2.onAfterDragEvent = m_eventAfterCardDrag;
			component2.onBeforeDragEvent = m_eventBeforeCardDrag;
		}
		else
		{
			Object.Destroy(component2);
		}
		return component;
	}

	/// <summary>
	/// Creates a card under the parent slot; a null cardId leaves the card without a description,
	/// as used for empty stubs.
	/// </summary>
	protected HudCardController AddCardToPanel(RectTransform parent, string cardId, bool center, bool deck, bool enableDarg = true)
	{
		GameObject gameObject = Object.Instantiate(m_cardPrefab.gameObject);
		gameObject.transform.SetParent(parent.transform);
		RectTransform component = gameObject.GetComponent<RectTransform>();
		if (center)
		{
			Vector2 vector = new Vector2(0.5f, 0.5f);
			component.pivot = vector;
			component.anchorMax = vector;
			component.anchorMin = vector;
		}
		// Set after anchors so the card sits at the anchor, which is the slot center when center
		// is true.
		component.anchoredPosition = Vector2.zero;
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
		HudCardController component2 = gameObject.GetComponent<HudCardController>();
		if (cardId != null)
		{
			CardDescription cardDescriptionById = CardDescriptionsController.GetCardDescriptionById(cardId);
			component2.SetCard(cardDescriptionById);
		}
		return component2;
	}

	protected void FillCardsLib()
	{
		int num = CountLibCardWidgets();
		IEnumerable<string> cardLibIdsEnumerable = GetCardLibIdsEnumerable();
		// The array size must match the number of ids enumerated, or the fill overruns or leaves
		// null entries for the sort.
		CardDescription[] array = new CardDescription[GetCardLibIdsCount()];
		int num2 = 0;
		foreach (string item in cardLibIdsEnumerable)
		{
			array[num2++] = CardDescriptionsController.GetCardDescriptionById(item);
		}
		Array.Sort(array, s_compareCardPhaseByDescr);
		int num3 = array.Length;
		// Cards per panel is rounded up; e.g. 10 cards over 3 panels gives 4 per panel, so panels
		// fill 4, 4 and 2.
		int num4 = array.Length % CardPanelsCount;
		if (num4 != 0)
		{
			num3 += CardPanelsCount - num4;
		}
		int num5 = num3 / CardPanelsCount;
		int num6 = 0;
		for (int i = 0; i < CardPanelsCount; i++)
		{
			Transform transform = GetCardPanel(i).transform;
			for (int j = 0; j < transform.GetChildCount(); j++)
			{
				Transform child = transform.GetChild(j);
				HudCardController componentInChildren = child.GetComponentInChildren<HudCardController>();
				// Slots past the card count or past the per-panel quota are hidden and marked
				// unused so filtering and count updates skip them.
				if (num6 >= array.Length || j >= num5)
				{
					componentInChildren.m_inUse = false;
					child.gameObject.SetActive(false);
					continue;
				}
				componentInChildren.m_inUse = true;
				child.gameObject.SetActive(true);
				componentInChildren.SetCard(array[num6++]);
			}
		}
	}

	public void UpdateLibCardsState()
	{
		foreach (RectTransform item in EnumerateCardPanels())
		{
			foreach (Transform item2 in item.transform)
			{
				LibCardBackController component = item2.GetComponent<LibCardBackController>();
				HudCardController componentInChildren = item2.GetComponentInChildren<HudCardController>();
				// Unused stubs keep their previous count and drag state.
				if (!componentInChildren.m_inUse)
				{
					continue;
				}
				int cardsCountToShow = GetCardsCountToShow(componentInChildren.cardId);
				component.CardsCount = cardsCountToShow;
				DragMe componentInChildren2 = item2.GetComponentInChildren<DragMe>();
				if (componentInChildren2 != null)
				{
					// Drag is allowed only while at least one copy is available to show.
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
				bool flag = true;
				bool flag2 = true;
				if (m_filterByPhase && componentInChildren.m_inUse)
				{
					flag = ((componentInChildren.Description.phase == m_filterPhaseNum) ? true : false);
				}
				else
				{
					flag = true;
				}
				if (m_filterByType && componentInChildren.m_inUse)
				{
					flag2 = ((componentInChildren.Description.cardType == m_filterType) ? true : false);
				}
				else
				{
					flag2 = true;
				}
				// Unused slots stay hidden whatever the filter; the active state is changed only
				// when it differs.
				bool flag3 = flag && flag2 && componentInChildren.m_inUse;
				if (flag3 != item2.gameObject.active)
				{
					item2.gameObject.SetActive(flag3);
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
		// Expects a slot to be selected; with no selection this dereferences null when sellable
		// copies exist.
		if (GetCountCardsCanBeSold() <= 0 || !m_selectedLibSlot.activeInHierarchy)
		{
			return false;
		}
		return true;
	}

	protected void SelectCard(GameObject libSlot)
	{
		LibCardBackController component = libSlot.GetComponent<LibCardBackController>();
		// Selecting the current slot again, or a slot without a back controller, does nothing.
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

	/// <summary>
	/// Creates enough slot stubs for every known card description, spread evenly over the panels,
	/// so FillCardsLib never needs to instantiate.
	/// </summary>
	protected void PrepareLibCardStubs()
	{
		int num = GetCardLibIdsMaxCount();
		int num2 = GetCardLibIdsMaxCount() % CardPanelsCount;
		if (num2 != 0)
		{
			num += CardPanelsCount - num2;
		}
		int num3 = num / CardPanelsCount;
		int num4 = CountLibCardWidgets();
		// Nothing is built when the existing slots already cover the rounded-up total.
		if (num4 >= num)
		{
			return;
		}
		int num5 = 0;
		int num6 = 0;
		for (int i = 0; i < CardPanelsCount; i++)
		{
			Transform transform = GetCardPanel(i).transform;
			for (int j = 0; j < num3 && num6 < GetCardLibIdsMaxCount(); j++)
			{
				// Existing slots are counted in the same panel order and only the missing ones are
				// created; the suffix keeps the new names distinct.
				if (num6 >= num4)
				{
					GameObject gameObject = Object.Instantiate(m_cardBackController.gameObject);
					gameObject.transform.SetParent(transform);
					gameObject.transform.localScale = Vector3.one;
					gameObject.name += num5;
					num5++;
					HudCardController hudCardController = AddCardToPanel(gameObject.GetComponent<RectTransform>(), null, false, false, m_cardCanBeDragged);
					hudCardController.m_inUse = false;
				}
				num6++;
			}
		}
	}

	protected override void OnStart()
	{
		// Stubs must exist before the base start runs, which may show the dialog and fill the
		// slots.
		PrepareLibCardStubs();
		base.OnStart();
	}

	protected int GetCardLibIdsMaxCount()
	{
		return CardDescriptionsController.GetCardDescriptionsCount();
	}
}
