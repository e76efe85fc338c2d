/*
 * Library editor view over the shared card list dialog base. It supplies the card panels, all card
 * description ids as the library source, the type filters and the sell button state. Showing the
 * view resets the filter toggles to off and clears the type filter. A tap or drag start on a card
 * selects its parent panel and refreshes the sell button, which is also refreshed after every
 * filter pass.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;


public class UILibEditor : UICardListDialogBase
{
    #region Serialized data

    [SerializeField]
    RectTransform[] m_cardPanels;
	
	[SerializeField]
	GameObject m_sellCardButton;
	
    [SerializeField]
    Toggle m_toggleTypeFilterOff;
    [SerializeField]
    Toggle[] m_toggleTypeFilters;

    #endregion

	protected override void OnStart()
    {
        base.OnStart();		
        EventManager.Subsribe(m_eventBeforeCardDrag, OnSelectCard);
        EventManager.Subsribe(m_eventCardTap, OnSelectCard);
        
        UpdateSellButtonState();
    }

    protected override void OnWindowDestroy()
    {
        EventManager.Unsubsribe(m_eventBeforeCardDrag, OnSelectCard);
        EventManager.Unsubsribe(m_eventCardTap, OnSelectCard);
    }

    protected override void OnShow()
    {
        base.OnShow();
        
        // Resets the toggle group to the off toggle so the shown state matches SetFilterNone
        // below.
        m_toggleTypeFilterOff.isOn = true;
        foreach(var toggle in m_toggleTypeFilters)
        {
            toggle.isOn = false;
        }
        SetFilterNone();

        UpdateSellButtonState();
    }
    
    protected override void OnHide()
    {
        base.OnHide();
    }

    #region ICardChoiceDialog implement

    /// <summary>
    /// The owned count is capped at ApplicationSettings.MaxCardNumToShow. A negative count also
    /// maps to that maximum.
    /// </summary>
    protected override int GetCardsCountToShow(string cardId)
    {
        int num = m_profileCards.GetCardCount(cardId);
        if(num < 0)
        {
            return ApplicationSettings.MaxCardNumToShow;
        }
        else if(num > ApplicationSettings.MaxCardNumToShow)
        {
            return ApplicationSettings.MaxCardNumToShow;
        }
        else
        {
            return num;
        }
    }

    #endregion

    #region Filters

    public void SetFilterNone() 
    {
        m_filterByType = false;
        FilterCards();
    }
    
    public void SetFilterAttack()
    {
        m_filterByType = true;
        m_filterType = CardDescription.Type.Strike;
        FilterCards();
    }
    
    public void SetFilterCommand()
    {
        m_filterByType = true;
        m_filterType = CardDescription.Type.Command;
        FilterCards();
    }
    
    public void SetFilterReinforcement()
    {
        m_filterByType = true;
        m_filterType = CardDescription.Type.Reinforcement;
        FilterCards();
    }
    
    #endregion

    #region overrides for card panels

    /// <summary>
    /// Yields the panels in array order, so the yield order matches the indices used by
    /// GetCardPanel.
    /// </summary>
    protected override IEnumerable<Transform> EnumerateCardPanels()
    {
        for(int i = 0; i < m_cardPanels.Length; ++i)
        {
            yield return m_cardPanels[i];
        }
    }

	protected override Transform GetCardPanel(int panelNum)
    {
        return m_cardPanels[panelNum];
    }

	protected override int CardPanelsCount
    {
        get 
        {
            return m_cardPanels.Length;
        }
    }

    #endregion

    #region Sell card
	
	bool IsActiveCardCanBeSold()
    {
        return (GetCountCardsCanBeSold() > 0);
    }

    /// <summary>
    /// Returns the owned count of the card in the selected slot. It returns 0 when no slot is
    /// selected, the slot is inactive, or the count is not positive.
    /// </summary>
    public override int GetCountCardsCanBeSold()
    {
		if(m_selectedLibSlot == null || !m_selectedLibSlot.active)
        {
			return 0;
        }
		
		var cardController = m_selectedLibSlot.GetComponentInChildren<HudCardController>();
		var countCards = m_profileCards.GetCardCount(cardController.cardId);

		return (countCards > 0) ? countCards : 0;
    }
    
    void OnSelectCard(object sender)
    {
        // The sender is the card object, and its parent is the panel passed to SelectCard.
        GameObject obj = sender as GameObject;
        GameObject selectedPanel = obj.transform.parent.gameObject;
        SelectCard(selectedPanel);
        UpdateSellButtonState();
    }

    void UpdateSellButtonState()
    {
        m_sellCardButton.SetActive(IsActiveCardCanBeSold());
    }

    protected override void OnCardsFiltered()
    {
        UpdateSellButtonState();
    }	
	
    #endregion
	
	protected override IEnumerable<string> GetCardLibIdsEnumerable()
	{
        return CardDescriptionsController.GetCardDescriptionsIds();
	}
	
    protected override int GetCardLibIdsCount()
    {
        return CardDescriptionsController.GetCardDescriptionsCount();
    }			
}
