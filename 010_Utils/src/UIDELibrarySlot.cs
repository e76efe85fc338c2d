/*
 * Shows one library card with the number of copies still available, and hides itself when the
 * player owns none or the editor's filters reject the card. Awake builds the card view from a
 * prefab. Init then connects the input interceptor to the editor and scroll view, and SetCard
 * fills the view and gives the interceptor its id. Actualize recomputes visibility and border
 * state from the player profile and the editor.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDELibrarySlot : MonoBehaviour
{
	[SerializeField]
	private Text cardsCountText;
	[SerializeField]
	private GameObject glowFrame;
	[SerializeField]
	private GameObject unavailableFrame;
	[SerializeField]
	private GameObject availableFrame;
	[SerializeField]
	private GameObject noneLeftFrame;
	[SerializeField]
	private GameObject rootCardObject;
	[SerializeField]
	private GameObject cardPrefab;

	[SerializeField]
	private UIDEInputInterceptor slotInputController;

	private HudCardController cardController;

	private UIDeckEditorEx deckEditor;

	/// <summary>
	/// NoMore shows the none-left frame; Normal shows the available frame with a count.
	/// </summary>
	private enum LibrarySlotBorderSMode
	{
		NoMore = 0,
		Normal = 1
	}

	private LibrarySlotBorderSMode borderMode;

	private void Awake()
	{
		//Create Card Prefab
		GameObject cardGO = UIUtils.CreateUIElementFromPrefab(this.cardPrefab, this.rootCardObject);
		this.cardController = cardGO.GetComponent<HudCardController>();
		this.cardController.SetUndragMode();
	}

	public void Init(UIDeckEditorEx _deckEditor, ScrollRect _redirectScrollRect, float _sensitivity)
	{
		this.deckEditor = _deckEditor;
		this.slotInputController.Init(_deckEditor, _redirectScrollRect, _sensitivity);
	}

	public void SetCard(string CardId)
	{
		CardDescription cardDescr = CardDescriptionsController.GetCardDescriptionById(CardId);
		// An id that does not resolve leaves the previous card shown, but the interceptor still
		// receives the new id.
		if(cardDescr != null && this.cardController != null)
		{
			this.cardController.SetCard(cardDescr);
		}
		this.slotInputController.SetCardId(CardId);
	}

	public Vector2 GetCardPosition()
	{
		Vector2 pos = Vector2.zero;
		if(this.cardController != null)
		{
			pos = new Vector2(this.cardController.transform.position.x, this.cardController.transform.position.y);
		}
		return pos;
	}

	public string GetCardId()
	{
		string cardId = string.Empty;
		if(this.cardController != null)
		{
			// Read from the card view, so this is the id of the last card that resolved in
			// SetCard.
			cardId = this.cardController.cardId;
		}
		return cardId;
	}

	public void Actualize()
	{
		bool showThisCard = false;
		int cardsCount = 0;
		HCPlayerProfileCards cardProfile = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCards>();
		if(cardProfile != null)
		{
			cardsCount = cardProfile.GetCardCount(this.cardController.cardId);
			if(cardsCount != 0)
			{
				showThisCard = true;
			}
		}
		// Filters are checked only for owned cards; an unowned card stays hidden either way.
		showThisCard = showThisCard && this.deckEditor.IsGrantedByFilters(this.cardController.cardId);

		if(this.gameObject.activeSelf != showThisCard)
		{
			this.gameObject.SetActive(showThisCard);
		}
		if(showThisCard)
		{
			// The editor's correction is added to the owned count. For example, 3 owned with a
			// correction of -3 gives 0 and the none-left frame, while -1 gives a displayed count
			// of 2.
			cardsCount += this.deckEditor.GetUsedCorrection(this.cardController.cardId);
			if(cardsCount != 0)
			{
				this.SetBorderMode(LibrarySlotBorderSMode.Normal, cardsCount);
			}
			else
			{
				this.SetBorderMode(LibrarySlotBorderSMode.NoMore);
			}
		}
	}

	public void SetSelection(bool selection)
	{
		if(this.glowFrame.activeSelf != selection)
		{
			this.glowFrame.SetActive(selection);
		}
	}

	/// <summary>
	/// The selection state is held only in the glow frame's active flag.
	/// </summary>
	public bool IsSelected()
	{
		return this.glowFrame.activeSelf;
	}

	public bool IsNoMoreMode()
	{
		return this.borderMode == LibrarySlotBorderSMode.NoMore;
	}

	/// <summary>
	/// cnt is shown only in Normal mode; the unavailable frame is switched off in both modes.
	/// </summary>
	private void SetBorderMode(LibrarySlotBorderSMode _mode, int cnt = 0)
	{
		this.borderMode = _mode;

		switch(_mode)
		{
			case LibrarySlotBorderSMode.NoMore:
				this.unavailableFrame.SetActive(false);
				this.availableFrame.SetActive(false);
				this.noneLeftFrame.SetActive(true);
				break;
			case LibrarySlotBorderSMode.Normal:
				this.unavailableFrame.SetActive(false);
				this.availableFrame.SetActive(true);
				this.noneLeftFrame.SetActive(false);
				this.cardsCountText.text = cnt.ToString();
				break;
		}
	}
}
