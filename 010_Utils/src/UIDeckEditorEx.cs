using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Deck editor with a row of deck cells (ApplicationSettings.cardsInDeck of them) and one library
/// slot per library card. The deck is edited in memory, kept sorted by phase with copies side by
/// side, and written to the profile only by StoreDeckToProfile or OK. A card moves by dragging it
/// (its UIDEInputInterceptor calls CaptureCard, UpdateCapturedCard, DropCard) or by a double
/// click: from the library into the deck, or out of the deck. Where a drag ends is decided by the
/// nearest card position: a deck cell means the deck, a visible library slot the library.
/// </summary>
public class UIDeckEditorEx : UIDialogBase
{
	/// <summary>
	/// Values match the filter dialog's toggle indexes; PhaseN keeps cards of phase N.
	/// </summary>
	public enum PhaseFilter
	{
		All = 0,
		Phase1,
		Phase2,
		Phase3
	}

	/// <summary>
	/// Values match the filter dialog's toggle indexes; each is one past its CardDescription.Type.
	/// </summary>
	public enum TypeFilter
	{
		All = 0,
		Command,
		Strike,
		Reinforcement
	}

	[SerializeField]
	private UIDeckCell deckCellPrefab;
	[SerializeField]
	private GameObject deckCellsRoot;
	[SerializeField]
	private ScrollRect deckScrollRect;
	[SerializeField]
	private UIDELibrarySlot librarySlotPrefab;
	[SerializeField]
	private GameObject librarySlotsRoot;
	[SerializeField]
	private ScrollRect libraryScrollRect;
	[SerializeField]
	private UIDeckDraggingCart draggingCard;
	/// <summary>
	/// Horizontal drag distance, in reference-resolution units, after which a drag scrolls.
	/// </summary>
	[SerializeField]
	private float dragSensitivity = 20f;
	[SerializeField]
	private Text cardsInDeckText;
	[SerializeField]
	private Text maxCardsInDeckText;
	[SerializeField]
	private GameObject sellButton;

	private readonly List<UIDeckCell> deckCells = new List<UIDeckCell>();
	private readonly List<UIDELibrarySlot> librarySlots = new List<UIDELibrarySlot>();
	private readonly List<string> deck = new List<string>();
	private HCPlayerProfileCards profileCards;
	private PhaseFilter phaseFilter = PhaseFilter.All;
	private TypeFilter typeFilter = TypeFilter.All;
	private string selectedCardId = string.Empty;
	private bool refreshPending;

	private GameObject capturedSlot;
	private UIDeckCell capturedCell;
	private string capturedCardId;
	private bool capturedFromLibrary;

	protected override void OnAwake()
	{
		for (int i = 0; i < ApplicationSettings.cardsInDeck; i++)
		{
			UIDeckCell cell = UIUtils.CreateUIElementFromPrefab(this.deckCellPrefab.gameObject, this.deckCellsRoot, this.deckCellPrefab.name + i).GetComponent<UIDeckCell>();
			cell.Init(this, this.deckScrollRect, this.dragSensitivity);
			this.deckCells.Add(cell);
		}
		if (this.maxCardsInDeckText != null)
		{
			this.maxCardsInDeckText.text = ApplicationSettings.cardsInDeck.ToString();
		}
		EventManager.Subsribe(GlobalEvents.DeckEditorOnOK, new Action<object>(this.OnOK));
		EventManager.Subsribe(GlobalEvents.DeckEditorClearDeck, new Action<object>(this.OnClearDeck));
		EventManager.Subsribe(GlobalEvents.DeckEditorSellCardConfirm, new Action<object>(this.OnSellCardConfirm));
	}

	protected override void OnWindowDestroy()
	{
		EventManager.Unsubsribe(GlobalEvents.DeckEditorOnOK, new Action<object>(this.OnOK));
		EventManager.Unsubsribe(GlobalEvents.DeckEditorClearDeck, new Action<object>(this.OnClearDeck));
		EventManager.Unsubsribe(GlobalEvents.DeckEditorSellCardConfirm, new Action<object>(this.OnSellCardConfirm));
	}

	/// <summary>
	/// Reloads the deck from the profile, rebuilds the library slots and clears filters and
	/// selection, so edits left unsaved by the last visit are dropped.
	/// </summary>
	protected override void OnShow()
	{
		base.OnShow();
		this.profileCards = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCards>();
		this.ReleaseCapture();
		this.phaseFilter = PhaseFilter.All;
		this.typeFilter = TypeFilter.All;
		this.selectedCardId = string.Empty;
		this.deck.Clear();
		foreach (string cardId in this.profileCards.GetFilteredDeck())
		{
			if (this.deck.Count < ApplicationSettings.cardsInDeck && CardDescriptionsController.GetCardDescriptionById(cardId) != null)
			{
				this.InsertInDeck(cardId);
			}
		}
		List<string> library = new List<string>();
		foreach (string cardId in this.profileCards.GetCardLibrary())
		{
			if (CardDescriptionsController.GetCardDescriptionById(cardId) != null && !library.Contains(cardId))
			{
				library.Add(cardId);
			}
		}
		library.Sort(new CompareCardPhaseByIds());
		while (this.librarySlots.Count > library.Count)
		{
			UnityEngine.Object.Destroy(this.librarySlots[this.librarySlots.Count - 1].gameObject);
			this.librarySlots.RemoveAt(this.librarySlots.Count - 1);
		}
		for (int i = 0; i < library.Count; i++)
		{
			if (i == this.librarySlots.Count)
			{
				UIDELibrarySlot slot = UIUtils.CreateUIElementFromPrefab(this.librarySlotPrefab.gameObject, this.librarySlotsRoot, this.librarySlotPrefab.name + i).GetComponent<UIDELibrarySlot>();
				slot.Init(this, this.libraryScrollRect, this.dragSensitivity);
				this.librarySlots.Add(slot);
			}
			this.librarySlots[i].SetCard(library[i]);
		}
		this.Refresh();
	}

	protected override void OnHide()
	{
		base.OnHide();
		this.ReleaseCapture();
	}

	protected override void OnUpdate()
	{
		// A sale is confirmed by an event that the sell dialog also handles; refreshing a frame
		// later reads the profile after the sale whichever handler ran first.
		if (this.refreshPending)
		{
			this.Refresh();
		}
	}

	public void OnOK(object param)
	{
		this.StoreDeckToProfile();
		EventManager.SendEvent(GlobalEvents.DeckCardsChanged);
		this.CloseWindow();
	}

	private void OnClearDeck(object param)
	{
		this.deck.Clear();
		this.Refresh();
	}

	private void OnSellCardConfirm(object param)
	{
		this.refreshPending = true;
	}

	public List<string> GetCardsInDeck()
	{
		return new List<string>(this.deck);
	}

	public void StoreDeckToProfile()
	{
		HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCards>().SavePlayerDeck(this.deck);
	}

	/// <summary>
	/// Copies of the card in the edited deck.
	/// </summary>
	public int GetUsedCard(string cardId)
	{
		int count = 0;
		foreach (string id in this.deck)
		{
			if (id == cardId)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// What to add to the owned count to get the copies left in the library: minus the copies in
	/// the deck, and minus one more while a copy is being dragged out of the library.
	/// </summary>
	public int GetUsedCorrection(string cardId)
	{
		int correction = -this.GetUsedCard(cardId);
		if (this.capturedSlot != null && this.capturedFromLibrary && this.capturedCardId == cardId)
		{
			correction--;
		}
		return correction;
	}

	public bool IsGrantedByFilters(string cardId)
	{
		CardDescription description = CardDescriptionsController.GetCardDescriptionById(cardId);
		if (description == null)
		{
			return false;
		}
		bool phaseGranted = this.phaseFilter == PhaseFilter.All || description.phase == (int)this.phaseFilter;
		bool typeGranted = this.typeFilter == TypeFilter.All || description.cardType == (CardDescription.Type)((int)this.typeFilter - 1);
		return phaseGranted && typeGranted;
	}

	public PhaseFilter GetPhaseFilterMode()
	{
		return this.phaseFilter;
	}

	public TypeFilter GetTypeFilterMode()
	{
		return this.typeFilter;
	}

	public void SetPhaseFilter(PhaseFilter mode)
	{
		this.phaseFilter = mode;
		this.Refresh();
	}

	public void SetTypeFilter(TypeFilter mode)
	{
		this.typeFilter = mode;
		this.Refresh();
	}

	/// <summary>
	/// The card last clicked, in the library or the deck; empty when none.
	/// </summary>
	public string GetSelectedCardId()
	{
		return this.selectedCardId;
	}

	/// <summary>
	/// True while a card is being dragged; a second drag is not started meanwhile.
	/// </summary>
	public bool IsBusy()
	{
		return this.capturedSlot != null;
	}

	/// <summary>
	/// Starts dragging a copy of the card out of a library slot (only if a copy is left) or out of
	/// a filled deck cell, whose card is hidden until the drop.
	/// </summary>
	public void CaptureCard(GameObject slotGO, string cardId, Vector2 position, bool inLibrary)
	{
		if (this.IsBusy() || string.IsNullOrEmpty(cardId))
		{
			return;
		}
		if (inLibrary)
		{
			if (this.GetCopiesLeft(cardId) <= 0)
			{
				return;
			}
		}
		else
		{
			UIDeckCell cell = this.FindDeckCell(slotGO);
			if (cell == null || cell.IsCardFree())
			{
				return;
			}
			cardId = cell.GetCardId();
			this.capturedCell = cell;
		}
		this.capturedSlot = slotGO;
		this.capturedCardId = cardId;
		this.capturedFromLibrary = inLibrary;
		this.draggingCard.gameObject.SetActive(true);
		this.draggingCard.SetCardId(cardId);
		this.MoveDraggingCard(position);
		this.Refresh();
	}

	/// <summary>
	/// Moves the dragged card; it is marked while a drop would change the deck.
	/// </summary>
	public void UpdateCapturedCard(GameObject slotGO, Vector2 position, bool inLibrary)
	{
		if (this.capturedSlot == null || this.capturedSlot != slotGO)
		{
			return;
		}
		this.MoveDraggingCard(position);
		this.draggingCard.SetMarked(this.IsOverDeck(position) == this.capturedFromLibrary);
	}

	/// <summary>
	/// A library card dropped over the deck joins it; a deck card dropped over the library leaves
	/// it; any other drop puts the card back.
	/// </summary>
	public void DropCard(GameObject slotGO, PointerEventData eventData, bool inLibrary)
	{
		if (this.capturedSlot == null || this.capturedSlot != slotGO)
		{
			return;
		}
		bool overDeck = this.IsOverDeck(eventData.position);
		string cardId = this.capturedCardId;
		bool fromLibrary = this.capturedFromLibrary;
		UIDeckCell cell = this.capturedCell;
		this.ReleaseCapture();
		if (fromLibrary && overDeck)
		{
			this.AddToDeck(cardId);
		}
		else if (!fromLibrary && !overDeck)
		{
			this.RemoveFromDeck(cell);
		}
		this.Refresh();
	}

	public void OnClickDetect(GameObject slotGO)
	{
		UIDELibrarySlot slot = slotGO.GetComponent<UIDELibrarySlot>();
		UIDeckCell cell = this.FindDeckCell(slotGO);
		if (slot != null)
		{
			this.selectedCardId = slot.GetCardId();
		}
		else if (cell != null && !cell.IsCardFree())
		{
			this.selectedCardId = cell.GetCardId();
		}
		this.Refresh();
	}

	/// <summary>
	/// A double click moves the card: from the library into the deck, or out of the deck.
	/// </summary>
	public void OnDoubleClickDetection(GameObject slotGO)
	{
		if (this.IsBusy())
		{
			return;
		}
		UIDELibrarySlot slot = slotGO.GetComponent<UIDELibrarySlot>();
		if (slot != null)
		{
			this.AddToDeck(slot.GetCardId());
		}
		else
		{
			this.RemoveFromDeck(this.FindDeckCell(slotGO));
		}
		this.Refresh();
	}

	/// <summary>
	/// Owned copies not in the deck nor being dragged; a negative owned count means unlimited.
	/// </summary>
	private int GetCopiesLeft(string cardId)
	{
		int owned = this.profileCards.GetCardCount(cardId);
		return owned < 0 ? int.MaxValue : owned + this.GetUsedCorrection(cardId);
	}

	private bool AddToDeck(string cardId)
	{
		if (string.IsNullOrEmpty(cardId) || this.GetCopiesLeft(cardId) <= 0)
		{
			return false;
		}
		if (this.deck.Count >= ApplicationSettings.cardsInDeck)
		{
			GlobalControllers.Instance.PersistentGUIController.ShowMessageBox("ID_DECK_IS_FULL", 1, null, true, null);
			return false;
		}
		this.InsertInDeck(cardId);
		AudioController.Play("select_card_deck");
		return true;
	}

	/// <summary>
	/// Cell i shows deck entry i, so the cell's index is the entry to remove.
	/// </summary>
	private void RemoveFromDeck(UIDeckCell cell)
	{
		int index = this.deckCells.IndexOf(cell);
		if (index >= 0 && index < this.deck.Count)
		{
			this.deck.RemoveAt(index);
			AudioController.Play("select_card_deck");
		}
	}

	/// <summary>
	/// Inserts after the last copy of the same card, or else before the first card of a later
	/// phase, so phases stay ascending and copies stay together.
	/// </summary>
	private void InsertInDeck(string cardId)
	{
		int phase = CardDescriptionsController.GetCardDescriptionById(cardId).phase;
		int index = this.deck.LastIndexOf(cardId) + 1;
		if (index == 0)
		{
			index = this.deck.Count;
			for (int i = 0; i < this.deck.Count; i++)
			{
				if (CardDescriptionsController.GetCardDescriptionById(this.deck[i]).phase > phase)
				{
					index = i;
					break;
				}
			}
		}
		this.deck.Insert(index, cardId);
	}

	private UIDeckCell FindDeckCell(GameObject slotGO)
	{
		UIDeckCell cell = slotGO.GetComponent<UIDeckCell>();
		return cell != null ? cell : slotGO.GetComponentInParent<UIDeckCell>();
	}

	/// <summary>
	/// True when the deck cell nearest to the point is nearer than every visible library slot.
	/// </summary>
	private bool IsOverDeck(Vector2 position)
	{
		float deckDistance = float.MaxValue;
		foreach (UIDeckCell cell in this.deckCells)
		{
			deckDistance = Mathf.Min(deckDistance, (cell.GetCardPosition() - position).sqrMagnitude);
		}
		float libraryDistance = float.MaxValue;
		foreach (UIDELibrarySlot slot in this.librarySlots)
		{
			if (slot.gameObject.activeSelf)
			{
				libraryDistance = Mathf.Min(libraryDistance, (slot.GetCardPosition() - position).sqrMagnitude);
			}
		}
		return deckDistance < libraryDistance;
	}

	private void MoveDraggingCard(Vector2 position)
	{
		Vector3 current = this.draggingCard.transform.position;
		this.draggingCard.transform.position = new Vector3(position.x, position.y, current.z);
	}

	private void ReleaseCapture()
	{
		this.capturedSlot = null;
		this.capturedCell = null;
		this.capturedCardId = null;
		if (this.draggingCard != null)
		{
			this.draggingCard.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Redraws deck cells, library slots, counters, selection and the sell button from the
	/// edited deck and the profile.
	/// </summary>
	private void Refresh()
	{
		this.refreshPending = false;
		if (this.profileCards == null)
		{
			return;
		}
		for (int i = 0; i < this.deckCells.Count; i++)
		{
			this.deckCells[i].SetCard(i < this.deck.Count ? this.deck[i] : string.Empty);
			if (this.deckCells[i] == this.capturedCell)
			{
				this.deckCells[i].SetCardVisibility(false);
			}
		}
		foreach (UIDELibrarySlot slot in this.librarySlots)
		{
			slot.Actualize();
			slot.SetSelection(slot.gameObject.activeSelf && slot.GetCardId() == this.selectedCardId);
		}
		if (this.cardsInDeckText != null)
		{
			this.cardsInDeckText.text = this.deck.Count.ToString();
		}
		if (this.sellButton != null)
		{
			bool canSell = !string.IsNullOrEmpty(this.selectedCardId) && this.profileCards.GetCardCount(this.selectedCardId) - this.GetUsedCard(this.selectedCardId) > 0;
			this.sellButton.SetActive(canSell);
		}
	}
}
