/*
 * Sale dialog for one card, opened as a child of a library editor or deck editor. OnShow reads the
 * selected card from the parent and caps the sellable count at owned copies minus copies used in
 * the deck. It also shows a preview and the credit price. Plus and minus move the count between 1
 * and that cap and reprice each time. Confirm and cancel arrive as global events and act only when
 * their source object lies inside this dialog. A confirm sells the cards, tells the parent editor
 * to refresh its cells and closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISellCardDialog : UIDialogBase {
	private string m_currentCardId;
	private HudCardController m_cardPreview;

	[SerializeField] private Text m_countText;
	[SerializeField] private RectTransform m_countControlsPanel;
	[SerializeField] private TextUtils.TextLocalization m_textLoc;
	private TextUtils.TextTokenManager m_tokeManager;

	/// <summary>
	/// Number of cards that will be sold
	/// </summary>
	private int m_cardsSellCount = 1;

	/// <summary>
	/// Card count in player profile
	/// </summary>
	private int m_maxCardCount = 1;

	[SerializeField]
	GameObject cardPrefab;
	[SerializeField]
	GameObject cardRoot;

	[SerializeField]
	UICost costObj;
	Money.InternalType currency;
	/// <summary>
	/// The price last shown. SellCards passes these values, so the sale uses the displayed credit
	/// amount.
	/// </summary>
	int costCard;

	protected override void OnAwake ()
	{
		base.OnAwake ();
		// Subscribed for the dialog's whole lifetime and removed in OnWindowDestroy. Events from
		// other dialogs' buttons also reach these handlers.
		EventManager.Subsribe(GlobalEvents.DeckEditorSellCardConfirm, OnOK);
		EventManager.Subsribe(GlobalEvents.DeckEditorSellCardCancel, OnCancel);

		m_tokeManager = m_textLoc.GetComponent<TextUtils.TextTokenManager>();

		if (cardPrefab != null && cardRoot != null)
		{
			GameObject obj = Instantiate(cardPrefab.gameObject, Vector3.zero, Quaternion.Euler(0, 0, 0)) as GameObject;

			obj.transform.SetParent(cardRoot.transform);

				obj.transform.localPosition = Vector3.zero;
				
				obj.transform.localScale = new Vector3(1, 1, 1);

			m_cardPreview = obj.GetComponent<HudCardController>();
		}
	}

	protected override void OnWindowDestroy ()
	{
		base.OnWindowDestroy ();
		EventManager.Unsubsribe(GlobalEvents.DeckEditorSellCardConfirm, OnOK);
		EventManager.Unsubsribe(GlobalEvents.DeckEditorSellCardCancel, OnCancel);
	}

	private void OnOK(object param)
	{
        GameObject source = param as GameObject;
        // param is expected to be the GameObject that raised the event. Events from buttons
        // outside this dialog are ignored.
        if (source.transform.IsChildOf(transform))
		{   
			SellCards();
			// Looks for a UICardListDialogBase parent first and falls back to UILibEditorLight.
			UICardListDialogBase blibEditor = base.gameObject.transform.parent.GetComponent<UICardListDialogBase>();
			if(blibEditor != null)
			{
				blibEditor.UpdateLibCardsState();
			}else
			{
				UILibEditorLight blibEditorLight = base.gameObject.transform.parent.GetComponent<UILibEditorLight>();
				if(blibEditorLight != null)
				{
					blibEditorLight.UpdateLibCardsState();
				}
			}
			CloseWindow();
		}
	}

	void OnCancel(object param)
	{
        GameObject source = param as GameObject;
        if (source.transform.IsChildOf(transform))
		{   
			CloseWindow();
		}
	}

	protected override void OnShow()
	{
		base.OnShow ();
		// The count resets to 1 on every show.
		m_cardsSellCount = 1;		
		int cardCountInDeck = 0;
		UILibEditorLight blibEditor = base.gameObject.transform.parent.GetComponent<UILibEditorLight>();
		UIDeckEditorEx ideckEditor = base.gameObject.transform.parent.GetComponent<UIDeckEditorEx>();

		if(blibEditor != null)
		{
			m_currentCardId = blibEditor.GetSelectedCardId();
		}else if( ideckEditor != null )
		{
			m_currentCardId = ideckEditor.GetSelectedCardId ();
			cardCountInDeck = ideckEditor.GetUsedCard( m_currentCardId );
		}else
		{
			// Error
		}

		// When no card id is found, m_maxCardCount keeps its value from the previous show.
		if(m_currentCardId != string.Empty)
		{
			HCPlayerProfileCards cardsProfile = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCards>();
			if(cardsProfile != null)
			{
				// With 5 owned and 3 in the deck, 2 may be sold. With 2 owned and 3 in the deck,
				// the result is -1 and is clamped to 0.
				m_maxCardCount = cardsProfile.GetCardCount(m_currentCardId) - cardCountInDeck;
				if (m_maxCardCount <= 0)
				{
					m_maxCardCount = 0;
				}
			}
		}

		CardDescription cardDescription = CardDescriptionsController.GetCardDescriptionById(m_currentCardId);
		m_cardPreview.SetCard( cardDescription );

		// The count controls are hidden when at most one copy can be sold, so the count stays at
		// 1.
		if(m_maxCardCount > 1)
		{
			m_countControlsPanel.gameObject.SetActive(true);
		}else
		{
			m_countControlsPanel.gameObject.SetActive(false);
		}

		UpdateCountText();
		UpdateText(m_currentCardId);
	}

	void UpdateCountText()
	{
		m_countText.text = m_cardsSellCount.ToString();
	}

	void UpdateText(string cardId)
	{
		HCPlayerProfileCards cardsProfile = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCards>();
		// The profile prices the whole count at once; only its credits part is shown and kept for
		// the sale.
		Pay sellSumm = cardsProfile.GetSellSumm(m_cardPreview.Description.id,m_cardsSellCount);
		int cost = sellSumm.GetCurrencyValue(Money.InternalType.Credits);

		costObj.SetCost (Money.InternalType.Credits, cost.ToString ());
		costCard = cost;
		currency = Money.InternalType.Credits;
	}

	private void SellCards()
	{
		HCPlayerProfileCards cardsProfile = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCards>();
		cardsProfile.SellCard(m_cardPreview.Description.id, m_cardsSellCount, costCard, currency.ToString());
	}

	public void OnMinusClick()
	{
		if(m_cardsSellCount > 1)
		{
			m_cardsSellCount--;
			UpdateCountText();
			UpdateText(m_currentCardId);
		}
	}

	public void OnPlusClick()
	{
		// The count starts at 1 and only goes up while below the cap, so with a cap of 0 or 1 it
		// stays at 1.
		if(m_cardsSellCount < m_maxCardCount)
		{
			m_cardsSellCount++;
			UpdateCountText();
			UpdateText(m_currentCardId);
		}
	}
}
