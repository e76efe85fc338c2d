/*
 * Manages the HUD hand of cards: it spawns small cut cards as children, and shows one enlarged
 * full card on a back panel for whichever cut card is selected. Start builds the single full card
 * and its back and subscribes to global HUD events. SelectCard and UnselectCard swap the hidden
 * cut card with the full card. BeginCardDrag, PrepareToUseCard and FinishedUse drive what is shown
 * during a drag and after a use. The selected cut card stays alive but inactive while the full
 * card stands in for it, so lookups and removal must treat the two as one card.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Network.ClientEngine;

public class HudCardPanelController : MonoBehaviour
{
	[SerializeField]
	private HudCardController m_cutCardPrefab;
	[SerializeField]
	private HudCardController m_rendered_cutCardPrefab;
	[SerializeField]
	private HudCardController m_fullCardPrefab;
	[SerializeField]
	private HudCardBackController m_fullCardBackPrefab;
	[SerializeField]
	private Animation       anim;
	/// <summary>
	/// Single shared enlarged card, reused for every selection; it lives under m_fullCardBack and
	/// is shown or hidden with it.
	/// </summary>
	private HudCardController m_fullCard;
	private HudCardBackController m_fullCardBack;
	/// <summary>
	/// The cut card currently replaced by the full card; it is inactive while selected, and null
	/// when nothing is selected.
	/// </summary>
	private HudCardController m_selectedCard;
	private float m_zoomScale = 2.0f;
	/// <summary>
	/// Increasing counter appended to spawned card names, so each cut card gets a distinct name.
	/// </summary>
	private int m_nexCardId = 0;
	private bool m_cardZoomed = false;
	private UIHUDRedZone redZone;
	private float m_switchingTime = 0.2f;
	private bool m_isSwitchingState = false;
	private bool cardDropped = false;
	CanvasGroup cg;

	/// <summary>
	/// Valid only after Start has created the back; before that m_fullCardBack is null.
	/// </summary>
	public Transform CardBackPosition { get{ return m_fullCardBack.transform; } }

	public bool IsVisible { get { return gameObject.activeInHierarchy; } }

	public bool IsSwitching { get { return m_isSwitchingState; } }

	private UISwipeController swiper;

	void Start()
	{
		// The back is created first and hidden, because the full card is parented under it and
		// must start invisible with it.
		GameObject cardBack = GameObject.Instantiate( m_fullCardBackPrefab.gameObject ) as GameObject;
		cardBack.transform.SetParent( transform );
		cardBack.transform.localScale = Vector3.one;
		m_fullCardBack = cardBack.GetComponentInChildren<HudCardBackController>();
		m_fullCardBack.gameObject.SetActive( false );

		GameObject card = GameObject.Instantiate( m_fullCardPrefab.gameObject ) as GameObject;
		card.transform.SetParent( m_fullCardBack.transform );
		card.transform.SetAsLastSibling();
		// Linking DragMe to the back lets dragging the full card act on the back panel it sits on.
		card.GetComponent<DragMe>().backController = m_fullCardBack;
		m_fullCard = card.GetComponent<HudCardController>();

		// Each subscription here is matched by an Unsubsribe in OnDestroy, so no handler outlives
		// the panel.
		EventManager.Subsribe( GlobalEvents.HudSelectCard, SelectCard );
		EventManager.Subsribe( GlobalEvents.HudUnselectCard, UnselectCard );
		EventManager.Subsribe( GlobalEvents.HudCardBeginDrag, BeginCardDrag );
		EventManager.Subsribe( GlobalEvents.HudCardEndDrag, EndCardDrag );
		EventManager.Subsribe( GlobalEvents.HudCardDoubleClick, OnCardDoubleClick );
		EventManager.Subsribe( GlobalEvents.HudCardDrag, OnCardDrag );
		swiper = GetComponent<UISwipeController>();
		// A swipe on the panel plays the hiding animation; the swipe direction is only logged.
		if( swiper != null )
			swiper.onSwipe = OnSwipe;
		// Read later by FinishedUse and onCardUseAnimationEnd to block and restore input, so the
		// panel needs a CanvasGroup.
		cg = GetComponent<CanvasGroup>();
		
	}

	void OnDestroy()
	{
		EventManager.Unsubsribe( GlobalEvents.HudSelectCard, SelectCard );
		EventManager.Unsubsribe( GlobalEvents.HudUnselectCard, UnselectCard );
		EventManager.Unsubsribe( GlobalEvents.HudCardBeginDrag, BeginCardDrag );
		EventManager.Unsubsribe( GlobalEvents.HudCardEndDrag, EndCardDrag );
		EventManager.Unsubsribe( GlobalEvents.HudCardDoubleClick, OnCardDoubleClick );
		EventManager.Unsubsribe( GlobalEvents.HudCardDrag, OnCardDrag );
	}

	public void Init( UIHUDRedZone _redZone)
	{
		redZone = _redZone;
	}

	private void OnSwipe(int direction)
	{
		DebugExtension.Log(direction);
		anim.Play("HidingCardsPanel");
	}

	public void AddCard( string cardId )
	{
		CardDescription descr = CardDescriptionsController.GetCardDescriptionById( cardId );

		GameObject card;
		// The prerendered prefab is chosen by the global setting, but the name is always built
		// from the cut prefab's name plus the counter.
		if( ApplicationSettings.prerenderCards )
		{
			card = GameObject.Instantiate( m_rendered_cutCardPrefab.gameObject ) as GameObject;
		}
		else
		{
			card = GameObject.Instantiate( m_cutCardPrefab.gameObject ) as GameObject;
		}
		card.transform.SetParent( gameObject.transform );
		card.name = m_cutCardPrefab.gameObject.name + m_nexCardId;
		card.transform.localScale = Vector3.one;
		m_nexCardId ++;
		HudCardController controller = card.GetComponent<HudCardController>();
		// SetCard must follow parenting; a HudCardControllerPrerendered fills itself through the
		// card packing controller instead of its own fields.
		controller.SetCard( descr );
	}

	public HudCardController[] GetCardControllers( string cardId )
	{
		List<HudCardController> tmp = new List<HudCardController>();
		int cnt = transform.childCount;
		for( int i = 0; i < cnt; ++i )
		{
			Transform child = transform.GetChild(i);
			var descr = child.GetComponent<HudCardController>();
			// The full card is skipped so that it is added only in place of the hidden selected
			// card.
			if( descr != null && descr != m_fullCard )
			{
				// An inactive cut card is the selected one, so the full card is returned in its
				// slot while a selection exists.
				if( child.gameObject.activeSelf )
				{
					tmp.Add( descr );
				}
				else if( m_selectedCard != null )
				{
					tmp.Add( m_fullCard );
				}
			}
		}
		List<HudCardController> res = new List<HudCardController>();
		// The id filter runs after collection, so the result keeps sibling order; for example,
		// with two copies of one id and the first selected, it returns the full card, then the
		// second copy.
		for( int i = 0; i < tmp.Count; ++i )
		{
			if (tmp[i].Description.id == cardId)
			{
				res.Add( tmp[i] );
			}
		}
		return res.ToArray();
	}

	public string GetSelectedCardId()
	{
		string res = null;
		if( m_selectedCard != null )
		{
			// The id is read from the full card because it carries the selected card's
			// description.
			res = m_fullCard.Description.id;
		}
		return res;
	}

	public void AddCardWithAnimation( string cardId )
	{
		CardDescription descr = CardDescriptionsController.GetCardDescriptionById( cardId );

		GameObject card;
		if( ApplicationSettings.prerenderCards )
		{
			card = GameObject.Instantiate( m_rendered_cutCardPrefab.gameObject ) as GameObject;
		}
		else
		{
			card = GameObject.Instantiate( m_cutCardPrefab.gameObject ) as GameObject;
		}
		// The card starts fully transparent and the prefab's "showCard" trigger fades it in, so
		// the prefab needs both a CanvasGroup and an Animator.
		CanvasGroup cg = card.GetComponent<CanvasGroup>();
		cg.alpha = 0.0f;
		card.transform.SetParent( gameObject.transform );
		card.name = m_cutCardPrefab.gameObject.name + m_nexCardId;
		m_nexCardId ++;
		card.transform.localScale = Vector3.one;
        HudCardController controller = card.GetComponent<HudCardController>();
        controller.SetCard(descr);
		Animator anim = card.GetComponent<Animator>();
		anim.SetTrigger( "showCard" );
	}

	public void RemoveFirstCard( string cardId )
	{
		// Only the first child whose id matches is destroyed; any other copies stay.
		foreach (Transform child in transform)
		{
			var controller = child.gameObject.GetComponent<HudCardController>();
			if( controller != null && controller.cardId.Equals( cardId ) )
			{
				Destroy( child.gameObject );

				if( m_fullCard )
				{
					// After a removal the full card is moved back to the end of its siblings so it
					// keeps drawing on top.
					m_fullCard.gameObject.transform.SetAsLastSibling();
				}
				break;
			}
		}
	}

	public void OnCardApplied( string cardId )
	{
	}

	public void OnCardRejected( string cardId )
	{
	}

	public void SelectCard( string cardId, int cardIndex )
	{
		var cards = GetCardControllers( cardId );
		// cardIndex counts only cards with that id; an out-of-range index, or one that lands on
		// the full card (already selected), does nothing.
		if( ( cards.Length > cardIndex ) && ( cards[cardIndex] != m_fullCard ) )
		{
			SelectCard( cards[cardIndex].gameObject );
		}
	}

	public void SelectCard( object param )
	{
		// param must be a GameObject that has a HudCardController; the event sends the clicked
		// card's object.
		GameObject cardObject = param as GameObject;
		var cardScript = cardObject.gameObject.GetComponent<HudCardController>();
		m_fullCard.SetCard( cardScript.Description );

		m_fullCard.gameObject.transform.localScale = Vector3.one;
		m_fullCard.gameObject.SetActive( true );
		m_fullCard.SetVisible( true );
		m_fullCard.transform.SetAsLastSibling();
		(m_fullCard.gameObject.transform as RectTransform).anchoredPosition3D = Vector3.zero;

		m_fullCardBack.gameObject.SetActive( true );
		m_cardZoomed = false;

		// The back takes the card's world x and z, with y set to zero, so it lines up under the
		// chosen slot.
		Vector3 pos = cardScript.transform.position;
		pos.y = 0;
		m_fullCardBack.gameObject.transform.position = pos;

		var invalidImage = m_fullCardBack.GetComponent<CardAvailableController>();
		invalidImage.UpdateCard();

		m_fullCardBack.EnableBackAnimation();

		m_fullCard.transform.SetParent( m_fullCardBack.transform );
		// Any previously selected cut card is shown again before the new one is hidden, so at most
		// one cut card is hidden at a time.
		if( m_selectedCard != null )
			m_selectedCard.gameObject.SetActive( true );
		cardObject.gameObject.SetActive( false );
		// Placing the back at the hidden card's sibling index makes it take that card's slot in
		// the panel layout.
		m_fullCardBack.transform.SetSiblingIndex( cardObject.transform.GetSiblingIndex() );
		m_selectedCard = cardScript;

		// Force drag starts a drag a couple of frames later, if the mouse button is still held, so
		// pressing a cut card can carry on into dragging the full card.
		m_fullCard.SetForceDragMode();
	}

	public void UnselectCard( object param )
	{
		DebugExtension.Log("unselectCard");
		m_fullCardBack.gameObject.SetActive( false );
		if( m_selectedCard != null )
			m_selectedCard.gameObject.SetActive( true );
		m_selectedCard = null;
	}

	private void BeginCardDrag( object param)
	{
		// While dragging, the cut card stays hidden, zoom is cleared and the back stops animating,
		// but the full card stays visible.
		if( m_selectedCard != null )
			m_selectedCard.gameObject.SetActive( false );
		GameObject cardObject = param as GameObject;
		cardObject.transform.localScale = Vector3.one;

		m_cardZoomed = false;

		m_fullCardBack.DisableBackAnimation();

		m_fullCard.SetVisible( true );
	}

	public void onCardDrop()
	{
		cardDropped = true;
	}

	public void onCardUseAnimationEnd()
	{
		cg.blocksRaycasts = true;
		HudCardController[] cards = GetComponentsInChildren<HudCardController>();
		foreach( HudCardController c in cards )
		{
			c.EnableDrag();
		}
	}

	private void EndCardDrag( object param)
	{
	}

	public void PrepareToUseCard()
	{
		m_fullCard.SetVisible( false );
		cardDropped = false;
	}

	public void FinishedUse( bool used )
	{
		cardDropped = true;
		if( used )
		{
			// The implicit Unity bool check returns early when the selection is null or has
			// already been destroyed.
			if( !m_selectedCard )
				return;
			UnityEngine.Object.Destroy( m_selectedCard.gameObject );
			m_selectedCard = null;
			m_fullCardBack.StartUseCardAnimation();
			m_fullCard.SetVisible( false );

			// Raycasts and dragging on every child card stay off during the use animation until
			// onCardUseAnimationEnd turns them back on.
			cg.blocksRaycasts = false;
			HudCardController[] cards = GetComponentsInChildren<HudCardController>();
			foreach( HudCardController c in cards )
			{
				c.DisableDrag();
			}
		}
		else
		{
			// A rejected use restores the full card and the back animation; the cut card stays
			// hidden because the selection is kept.
			m_fullCard.SetVisible( true );
			m_fullCardBack.EnableBackAnimation();
		}
	}

	private void OnCardDrag( object param )
	{
	}

	private void OnCardDoubleClick( object param )
	{
	}
}
