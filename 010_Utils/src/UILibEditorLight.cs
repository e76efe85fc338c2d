/*
 * Card library screen with a horizontally scrolling grid. On awake it builds one cell per card
 * description not marked hidden from the library. Filters turn cells on or off by card type,
 * refresh visible cells from the player's card profile, resize the scroll content and animate the
 * scroll position. The selection is a single lit glow frame, and that frame is its only record.
 * Selecting the lit cell again opens a big card view, and the sell button follows whether the
 * player owns that card. Sell confirmations are received only between show and hide.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UILibEditorLight : UIDialogBase
{
	public UISellCardDialog sellDialog;

	public GridLayoutGroup grid;
	public LibraryCell		libraryCellPrefab;
	public ScrollRect		scrollRect;
	public GameObject		sellButton;

	public UILibraryShowBigCard bigCardDialogPrefab;
	public GameObject			bigCardDialogRoot;

	public enum FilterType
	{
		All = 0,
		CommandFilter,
		StrikeFilter,
		ReinforcementFilter,				
	}

	/// <summary>
	/// Cached here for OnUpdate, which computes the visible horizontal range every frame.
	/// </summary>
	private RectTransform		scrollRectRT;
	private RectTransform		gridRT;
	private UILibraryShowBigCard bigCardDialog;

	[SerializeField]
	private Toggle toggleTypeFilterOff;

	[SerializeField]
	private Toggle[] toggleTypeFilters;

	/// <summary>
	/// The grid's initial size. Its height is reused whenever RecalculateScrollSize sets a new
	/// width.
	/// </summary>
	Vector2 defaultSize;

	protected override void OnAwake ()
	{
		scrollRectRT = scrollRect.gameObject.GetComponent<RectTransform>();
		gridRT = grid.gameObject.GetComponent<RectTransform>();

		bigCardDialog = UIUtils.CreateUIElementFromPrefab(bigCardDialogPrefab.gameObject, bigCardDialogRoot).GetComponent<UILibraryShowBigCard>();

		// Must exist before the loop below and before any filter or selection call, all of which
		// iterate it.
		libraryCells = new List<LibraryCell>();

		contentRectTransform = grid.GetComponent<RectTransform>();
		defaultSize = contentRectTransform.sizeDelta;

		int index = 0;		
		// The name suffix counts only cards that get a cell, so hidden cards leave no gaps in the
		// numbering.
		foreach(string cardDescriptionId in CardDescriptionsController.GetCardDescriptionsIds() )
		{
			CardDescription currentCard = CardDescriptionsController.GetCardDescriptionById(cardDescriptionId);

			if( currentCard.hideInLibrary )
				continue;

			GameObject cell = Instantiate(libraryCellPrefab.gameObject) as GameObject;
			cell.name = libraryCellPrefab.name + index.ToString();
			cell.transform.SetParent(grid.transform);
			cell.transform.localScale = Vector3.one;
			cell.SetActive(true);

			LibraryCell libCell = cell.GetComponent<LibraryCell>();
			// A cell without a LibraryCell is still parented and activated, but it is never
			// tracked, filtered or selected.
			if( libCell != null )
			{				
				libraryCells.Add(libCell);
				libCell.Init(this);
			}

			// ----- Settings card controller
			HudCardController cardController = cell.GetComponentInChildren<HudCardController>();
			if( cardController != null )
			{
				cardController.SetCard(currentCard);
				cardController.SetUndragMode();
			}
			// ----- -----
			index++;
		}

		
	}

	protected override void OnStart ()
	{
		RecalculateScrollSize();
	}

	// -----
	// Cards Filter
	//

	void ResetFilterToggles()
	{
		foreach(Toggle t in toggleTypeFilters)
		{
			t.isOn = false;
		}

		toggleTypeFilterOff.isOn = true;
	}

	protected override void OnShow()
	{
		base.OnShow ();

		// Every show restarts with the "all" toggle on and all cells visible. The scroll then
		// animates from the far end (1) to the start (0) over 0.3 s, and the selection is cleared.
		ResetFilterToggles();

		SetFilter(FilterType.All);

		RecalculateScrollSize();
		StartCoroutine(MoveToPosition(0.3f, 1.0f, 0.0f));

		ResetSelection();

		// Paired with the Unsubsribe in OnHide, so the handler runs only while the screen is
		// shown.
		EventManager.Subsribe(GlobalEvents.DeckEditorSellCardConfirm, ConfirmSellDialog);

	}

	protected override void OnShowComplete ()
	{
		base.OnShowComplete ();
		// The content width is computed again once the show transition finishes, reading the
		// scroll view's width at that point.
		RecalculateScrollSize();
	}

	List<LibraryCell>		libraryCells;
	RectTransform			contentRectTransform;
	float					contentRectWidth;

	void SetFilter(FilterType filter)
	{
		HCPlayerProfileCards cardsProfile = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCards>();

		foreach(LibraryCell lc in libraryCells)
		{			
			bool isVisible = false;
			HudCardController cardController = lc.GetCardController();
			// A cell without a card controller keeps its current active state whatever the filter.
			if( cardController != null )
			{
				switch(filter)
				{					
					case FilterType.CommandFilter:
						isVisible = (cardController.Description.cardType == CardDescription.Type.Command);
					break;
					case FilterType.ReinforcementFilter:						
						isVisible = (cardController.Description.cardType == CardDescription.Type.Reinforcement);
					break;
					case FilterType.StrikeFilter:
						isVisible = (cardController.Description.cardType == CardDescription.Type.Strike);
					break;
					case FilterType.All:
						isVisible = true;
					break;
				}

				lc.gameObject.SetActive(isVisible);

				if( isVisible )
				{
					// Only visible cells are refreshed. Hidden ones are refreshed when a later
					// filter shows them or when UpdateLibCardsState runs.
					lc.Acrualize(cardsProfile);
				}
			}
		}	
	}

	/// <summary>
	/// Unlike SetFilter, this refreshes every cell, visible or not.
	/// </summary>
	public void UpdateLibCardsState()
	{
		HCPlayerProfileCards cardsProfile = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCards>();
		foreach(LibraryCell lc in libraryCells)
			lc.Acrualize(cardsProfile);
	}
	
		
	/// <summary>
	/// i is normalized progress and rate is 1/time. For time 0.3 at 60 fps each frame adds about
	/// 0.056, so the move takes about 18 frames. Mathf.Lerp clamps i, so the last step inside the
	/// loop already reaches target before the final assignment.
	/// </summary>
	IEnumerator MoveToPosition(float time, float from,float target)
	{
	    float  i = 0.0f;
	    float rate = 1.0f / time;
	
	    while (i < 1.0f) 
		{
	        i += rate * Time.deltaTime;
			scrollRect.horizontalNormalizedPosition = Mathf.Lerp(from, target, i);
	        yield return 0;
	    }

		scrollRect.horizontalNormalizedPosition = target;
	}


	// --------------------------
	// Filters

	public void SetFilterNone()
	{
		SetFilter(FilterType.All);
		ResetSelection();
		RecalculateScrollSize();
		// The full list scrolls in from position 1.0. The type filters below start from 0.3.
		StartCoroutine(MoveToPosition(0.35f, 1.0f, 0.0f));
	}

	public void SetFilterAttack()
	{
		SetFilter(FilterType.StrikeFilter);
		ResetSelection();
		RecalculateScrollSize();
		StartCoroutine(MoveToPosition(0.35f, 0.3f, 0.0f));
	}

	public void SetFilterCommand()
	{
		SetFilter(FilterType.CommandFilter);
		ResetSelection();
		RecalculateScrollSize();
		StartCoroutine(MoveToPosition(0.35f, 0.3f, 0.0f));
	}

	public void SetFilterReinforcement()
	{
		SetFilter(FilterType.ReinforcementFilter);
		ResetSelection();
		RecalculateScrollSize();
		StartCoroutine(MoveToPosition(0.35f, 0.3f, 0.0f));
	}

	// --------------------------
	// Selection

	void ResetSelection()
	{
		foreach(LibraryCell lc in libraryCells)
		{
			// Turning off every glow frame is what clears the selection.
			lc.glowFrame.SetActive(false);
		}
		CheckSellButton();
	}

	/// <summary>
	/// Clicking the already lit cell opens the big card view; any click also leaves that cell as
	/// the only lit one. If lc is not in the list, every frame goes dark.
	/// </summary>
	public void SelectCard(LibraryCell lc)
	{
		bool showBigCardDialog = false;

		foreach(LibraryCell alc in libraryCells)
		{
			if( alc == lc)
			{
				if( alc.glowFrame.activeSelf  )
				{
					showBigCardDialog = true;
				}				
			}
			alc.glowFrame.SetActive(alc == lc);
		}
		CheckSellButton();

		if( showBigCardDialog )
		{
			Vector2 pos = lc.GetCardPosition();
			bigCardDialog.ShowDialog(pos, lc.GetCardController().cardId);
			bigCardDialog.SetGrayscaleMode( lc.IsGrayMode() );
		}
	}

	/// <summary>
	/// Runs after a sale is confirmed, so the sell button reflects the new owned count.
	/// </summary>
	private void ConfirmSellDialog( object param )
	{
		CheckSellButton();
	}

	private void CheckSellButton()
	{
		// SelectCard lights at most one frame, so the last match found here is the same cell
		// GetSelectedCardId finds first.
		LibraryCell foundScell = null;
		foreach(LibraryCell lc in libraryCells)
		{
			if( lc.glowFrame.activeSelf )
			{
				foundScell = lc;
			}
		}

		if( sellButton != null )
		{
			if( foundScell != null)
			{
				HudCardController foundCardController = foundScell.GetCardController();
				HCPlayerProfileCards cards = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCards>();

				// If the controller or profile is missing, the button keeps whatever state it had.
				if( foundCardController != null && cards != null )
				{
					if( cards.GetCardCount(foundCardController.cardId) > 0 )
					{
						sellButton.SetActive(true);
					}else
					{
						sellButton.SetActive(false);
					}
				}
			}else
			{
				sellButton.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Returns string.Empty when nothing is selected; UISellCardDialog compares against
	/// string.Empty.
	/// </summary>
	public string GetSelectedCardId()
	{
		string cardId = string.Empty;

		foreach(LibraryCell lc in libraryCells)
		{
			if( lc.glowFrame.activeSelf )
			{
				cardId	= lc.GetCardController().cardId;
				break;
			}
		}

		return cardId;
	}

	/// <summary>
	/// Returns false when the content has no width beyond the viewport. Otherwise it returns false
	/// only when already at the requested end, within a 0.00001 tolerance.
	/// </summary>
	public bool IsCanNextPage(bool _next)
	{
		bool result = true;

		if(contentRectTransform.sizeDelta.x > 0)
		{
			if(_next)
			{
				if(1.0f - scrollRect.horizontalNormalizedPosition <= 0.00001f)
				{
					result = false;
				}
			}else if(scrollRect.horizontalNormalizedPosition <= 0.00001f)
			{
				result = false;
			}
		}else
		{
			result = false;
		}

		return result;
	}


	private void RecalculateScrollSize()
	{
		int childCount = 0;
		foreach( LibraryCell lc in libraryCells)
		{
			if( lc.gameObject.activeSelf)
				childCount++;
		}
		// The grid holds two cells per column, so 5 visible cells give (5+1)/2 = 3 columns. With
		// cellSize.x 200 and spacing 20, that is 3*200 + 2*20 = 640. Subtracting a 500 wide
		// viewport leaves 140 as the stored width. Zero cells give -20, which is clamped to 0.
		int rows = (childCount + 1) / 2;
		float contentSize = rows * grid.cellSize.x + (rows - 1) * grid.spacing.x;

		RectTransform scrollRectTransform = scrollRect.gameObject.GetComponent<RectTransform>();
		contentSize -= scrollRectTransform.rect.width;
		if(contentSize < 0)
			contentSize = 0;
		contentRectTransform.sizeDelta = new Vector2(contentSize, defaultSize.y);
	}

	/// <summary>
	/// Переключить страницу.
	/// </summary>
	/// <param name="_next">If set to <c>true</c> переключиться вперёд иначе переключиться назад.</param>
	public void NextPage(bool _next)
	{
		//В оригинале работает на 4 элемента
		const int NUMBER_OF_CARD_PER_PAGE = 4;
		float uitPage = (grid.cellSize.x + grid.spacing.x) * NUMBER_OF_CARD_PER_PAGE;
		// One page is four cells plus spacing. Dividing by the stored overflow width turns it into
		// a normalized scroll step: (200+20)*4 = 880 over 1760 gives 0.5. A zero width gives
		// infinity, which the clamps below turn into 1 or 0.
		float progressOfPageMoving = uitPage / contentRectTransform.sizeDelta.x;
		float targetMove = 0.0f;

		if(_next)
		{
			targetMove = scrollRect.horizontalNormalizedPosition + progressOfPageMoving;
			if(targetMove > 1.0f)
			{
				targetMove = 1.0f;
			}
		}else
		{
			targetMove = scrollRect.horizontalNormalizedPosition - progressOfPageMoving;
			if(targetMove < 0.0f)
			{
				targetMove = 0.0f;
			}
		}

		StartCoroutine(MoveToPosition(0.3f, scrollRect.horizontalNormalizedPosition, targetMove));
	}

	protected override void OnHide ()
	{  
		base.OnHide ();
		// The big card view is hidden along with the library.
		bigCardDialog.gameObject.SetActive(false);

		EventManager.Unsubsribe(GlobalEvents.DeckEditorSellCardConfirm, ConfirmSellDialog);
	}

	protected override void OnUpdate ()
	{
		// Negating the grid's offsetMin.x gives the left edge of the visible window in content
		// coordinates. Adding the scroll view's sizeDelta.x gives the right edge, and each cell
		// checks its own visibility against that range.
		float contentLocationOnLeft = -gridRT.offsetMin.x;
		float contentLocationOnRight = contentLocationOnLeft + scrollRectRT.sizeDelta.x;

		foreach(LibraryCell lc in libraryCells)
		{
			lc.CheckOptimalVisible(contentLocationOnLeft, contentLocationOnRight);
		}
	}
}
