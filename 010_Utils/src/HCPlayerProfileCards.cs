/*
 * Tracks the player's card collection: libraryCards lists the owned IDs, cardsCount holds the
 * copies per ID, and deck lists IDs with one entry per copy. LoadNet resets and reads
 * player_cards, player_deck and player_cards_info nodes, and StoreNet writes the same node kinds
 * back. The filter methods use CardDescriptionsController descriptions to skip cards marked
 * hideInLibrary or to cap deck copies at the owned count. TakeCard, RemoveCard and SellCard change
 * counts and fire analytics events, and SellCard also credits the money component.
 */
using UnityEngine;
using System.Collections.Generic;

using System;
using System.Xml;

public class HCPlayerProfileCards : HCPlayerProfileBase
{
    /// <summary>
    /// Written to the player_cards_info node on store; InfoReader reads the saved value into
    /// loaded_verion.
    /// </summary>
    const int CURRENT_SAVE_VERSION = 1;
    const bool HC_UNLIMITED_BASE_RARITY = false;
    /// <summary>
    /// Holds owned card IDs without repeats; an ID stays listed even when its count falls to zero.
    /// </summary>
    List<string> libraryCards;
    List<string> deck;
    /// <summary>
    /// Copies owned per card ID; GetCardCount reports a count only for IDs also present in
    /// libraryCards.
    /// </summary>
    Dictionary<string, int> cardsCount;
    int loaded_verion;

    public HCPlayerProfileCards(HCPlayerProfile pp)
        : base()
    {
        libraryCards = new List<string>();
        deck = new List<string>();
        cardsCount = new Dictionary<string, int>();
    }

    public override void LoadNet(XmlDocument doc, XmlElement root, int baseVersion, int saveVersion)
    {
        HCXMLParser parser = HCXMLParser.OpenXMLParser(doc, root);
        Reset();

        if (parser != null)
        {
            parser.EnumirateNodes("player_cards", CardsReader);
            parser.EnumirateNodes("player_deck", DeckReader);
            parser.EnumirateNodes("player_cards_info", InfoReader);
        }
    }

    /// <summary>
    /// Returns the live list, so a caller's changes alter the profile.
    /// </summary>
    public List<string> GetCardLibrary()
    {
        return libraryCards;
    }

    /// <summary>
    /// Keeps library cards that have a description, are not hidden and have at least one copy.
    /// </summary>
    public List<string> GetFilteredCardLibrary()
    {
        List<string> libr = new List<string>();
        foreach (string id in libraryCards)
        {
            CardDescription cd = CardDescriptionsController.GetCardDescriptionById(id);
            if (cd != null && !cd.hideInLibrary)
            {
                if (GetCardCount(id) > 0)
                {
                    libr.Add(id);
                }
            }
        }
        return libr;
    }

    public int  GetAllCardsCountInLibrary()
    {
        int allCount = 0;
        foreach (string id in libraryCards)
        {
            allCount += GetCardCount(id);
        }
        return allCount;
    }

    /// <summary>
    /// Lists cards with copies left for the deck, computed as owned count minus copies already in
    /// the deck. Owning 3 with 2 in the deck leaves 1, so the card is listed; owning 2 with 2 in
    /// the deck leaves 0, so it is not.
    /// </summary>
    public List<string> GetFilteredCardLibraryAboveZero()
    {
        List<string> libr = new List<string>();

        Dictionary<string, int> cardsInDeck = new Dictionary<string, int>();
        if (deck != null)
        {
            foreach (string id in deck)
            {
                if (cardsInDeck.ContainsKey(id))
                {
                    cardsInDeck[id]++;
                }
                else
                {
                    cardsInDeck.Add(id, 1);
                }
            }
        }

        foreach (string id in libraryCards)
        {
            if (cardsCount.ContainsKey(id))
            {
                if(cardsCount[id] > 0)
                {
                    int avalibledForDeck = cardsCount[id];
                    if (cardsInDeck.ContainsKey(id))
                    {
                        avalibledForDeck -= cardsInDeck[id];
                    }

                    if (avalibledForDeck > 0)
                    {
                        CardDescription cd = CardDescriptionsController.GetCardDescriptionById(id);
                        if (cd != null && !cd.hideInLibrary)
                        {
                            libr.Add(id);
                        }
                    }
                }
            }
        }
        return libr;
    }

    /// <summary>
    /// Stores a copy, so later changes to the caller's list do not affect the saved deck.
    /// </summary>
    public void SavePlayerDeck(List<string> cards)
    {
        deck = new List<string>(cards);
    }

    public List<string> GetPlayerDeck()
    {
        return deck;
    }

    /// <summary>
    /// Counts copies per ID, caps each at the owned count when a description exists, drops IDs with
    /// no count entry, then expands the counts again. A deck of x, x, x, y with 2 copies of x owned
    /// and no entry for y gives x, x. The result is grouped by ID rather than kept in the original
    /// deck order.
    /// </summary>
    public List<string> GetFilteredDeck()
    {
        List<string> d = new List<string>();
        if (deck != null)
        {
            Dictionary<string, int> cardsInDeck = new Dictionary<string, int>();
            foreach (string id in deck)
            {
                if (cardsInDeck.ContainsKey(id))
                {
                    cardsInDeck[id]++;
                }
                else
                {
                    cardsInDeck.Add(id, 1);
                }
            }

            // The keys are copied because assigning through the indexer while enumerating the
            // dictionary itself would invalidate the enumerator.
            List<string> keys = new List<string>(cardsInDeck.Keys);
            foreach (string id in keys)
            {
                if (cardsCount.ContainsKey(id))
                {
                    CardDescription cd = CardDescriptionsController.GetCardDescriptionById(id);
                    if (cd != null && cardsInDeck[id] > cardsCount[id])
                    {
                        cardsInDeck[id] = cardsCount[id];
                    }
                }
                else
                {
                    cardsInDeck[id] = 0;
                }
            }

            foreach (KeyValuePair<string, int> pair in cardsInDeck)
            {
                for (int i = 0; i < pair.Value; i++)
                {
                    d.Add(pair.Key);
                }
            }
        }

        return d;
    }

    public bool IsExistCardInLibrary(string cardId)
    {
        bool isExist = false;
        if (cardsCount.ContainsKey(cardId) && libraryCards.Contains(cardId))
        {
            isExist = true;
        }
        return isExist;
    }

    /// <summary>
    /// Returns 0 unless the ID is in both libraryCards and cardsCount.
    /// </summary>
    public int GetCardCount(string cardId)
    {
        int count = 0;
        if (cardsCount.ContainsKey(cardId) && libraryCards.Contains(cardId))
        {
            count = cardsCount[cardId];
            CardDescription cd = CardDescriptionsController.GetCardDescriptionById(cardId);
            if (cd != null)
            {
            }
        }
        return count;
    }

    /// <summary>
    /// Card counts go through GetCardCount, and the deck is written in its current order with one
    /// node per copy.
    /// </summary>
    public override void StoreNet(XmlDocument doc, XmlElement root, int version)
    {
        HCXMLParser parser = HCXMLParser.OpenXMLParser(doc, root);
        if (parser != null)
        {
            for (int i = 0; i < libraryCards.Count; i++)
            {
                object node = parser.CreateNode("player_cards");
                if (node != null)
                {
                    parser.SetValue(node, "card", libraryCards[i]);
                    int value  = GetCardCount(libraryCards[i]);
                    parser.SetValue(node, "count", value.ToString());
                }
            }

            for (int i = 0; i < deck.Count; i++)
            {
                object node = parser.CreateNode("player_deck");
                if (node != null)
                {
                    parser.SetValue(node, "card", deck[i]);
                }
            }


            object node1 = parser.CreateNode("player_cards_info");
            if (node1 != null)
            {
                parser.SetValue(node1, "version", CURRENT_SAVE_VERSION.ToString());
            }
        }
    }

    private void InfoReader(HCXMLParser sender, object xml_node, object user_data)
    {
        sender.GetValue(xml_node, "version", ref loaded_verion);
    }

    /// <summary>
    /// A repeated card node logs a warning and is listed only once, but its count still replaces
    /// the earlier one, so the last count read wins. A node without a count leaves any earlier
    /// count unchanged.
    /// </summary>
    private void CardsReader(HCXMLParser sender, object xml_node, object user_data)
    {
        string cId = string.Empty;
        if (sender.GetValue(xml_node, "card", ref cId))
        {
            if (libraryCards.Contains(cId))
            {
                DebugExtension.LogWarning("card id dublicated! " + cId);                
            }
            else
            {
                libraryCards.Add(cId);                
            }

            int setValue = 0;
            if (sender.GetValue(xml_node, "count", ref setValue))
            {
                cardsCount[cId] = setValue;
            }
        }
    }

    /// <summary>
    /// Deck order follows node order, and repeated IDs stand for multiple copies.
    /// </summary>
    private void DeckReader(HCXMLParser sender, object xml_node, object user_data)
    {
        string cId = string.Empty;
        if (sender.GetValue(xml_node, "card", ref cId))
        {
            deck.Add(cId);
        }
    }


    /// <summary>
    /// Adds the ID to the library if it is missing and adds count to the owned copies, so holding 2
    /// and taking 3 leaves 5. The achievement event is raised only when an AchievementManager
    /// instance is present.
    /// </summary>
    public void TakeCard(string cardId, int count = 1)
    {
        bool isExist = false;
        foreach (string id in libraryCards)
        {
            if(cardId == id)
            {
                isExist = true;
            }
        }
        if (!isExist)
        {
            libraryCards.Add(cardId);
        }

        if (cardsCount.ContainsKey(cardId))
        {
            cardsCount[cardId] = cardsCount[cardId] + count;
        }
        else
        {
            cardsCount.Add(cardId, count);
        }

        CardReserveAnalyticsEvent ev = AnalyticsManager.Instance.GetEvent<CardReserveAnalyticsEvent>();
        ev.GrabValueAndActivate();
        if (AchievementManager.Instance)
            AchievementManager.Instance.RegisterEvent(AchievementManager.AchievementEvent.AchCardAdded,null);
    }

    /// <summary>
    /// Returns costOfSales times count when at least count copies are owned, and an empty Pay
    /// otherwise, so it never returns null. Owning 2 and asking for 3 gives an empty Pay.
    /// </summary>
    public Pay GetSellSumm(string cardId, int count)
    {
        Pay p = null;
        CardDescription cd = CardDescriptionsController.GetCardDescriptionById(cardId);
        if (cd != null && cardsCount.ContainsKey(cardId) && cardsCount[cardId] >= count)
        {
            p = new Pay(cd.costOfSales);
            p.Multiply(count);
        }
        if (p == null) p = new Pay();
        return p;
    }

    /// <summary>
    /// Lowers the count and clamps it at 0, so removing 5 of 3 leaves 0 and still returns true.
    /// Unknown IDs return false and fire no analytics. The ID stays in the library and the deck.
    /// </summary>
    public bool RemoveCard(string cardId, int count = 1)
    {
        bool ret = false;
        if (cardsCount.ContainsKey(cardId))
        {
            cardsCount[cardId] -= count;
            if (cardsCount[cardId] < 0) cardsCount[cardId] = 0;
            ret = true;
            CardReserveAnalyticsEvent ev = AnalyticsManager.Instance.GetEvent<CardReserveAnalyticsEvent>();
            ev.GrabValueAndActivate();
        }
        return ret;
    }

    /// <summary>
    /// The payout is costOfSales times count; cost and currency only feed the sold analytics event,
    /// which is sent once per copy. Copies are deducted and money credited only when enough are
    /// owned and HCPlayerProfileMoney is found, but both analytics events fire whenever the card
    /// has a description.
    /// </summary>
    public bool SellCard(string cardId, int count, int cost, string currency)
    {
        bool ret = false;
        CardDescription cd = CardDescriptionsController.GetCardDescriptionById(cardId);
        if (cd != null)
        {
            if (cardsCount.ContainsKey(cardId) && cardsCount[cardId] >= count)
            {
                Pay p = new Pay(cd.costOfSales);
                p.Multiply(count);

                HCPlayerProfileMoney pl = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileMoney>();
                if (pl != null)
                {
                    cardsCount[cardId] -= count;
                    pl.ChangeMoney(p);
                    ret = true;
                }
            }

            CardReserveAnalyticsEvent ev = AnalyticsManager.Instance.GetEvent<CardReserveAnalyticsEvent>();
            ev.GrabValueAndActivate();
			CardSoldAnalyticsEvent evSold = AnalyticsManager.Instance.GetEvent<CardSoldAnalyticsEvent>(); 
			for(int i = 0; i < count; i++)
			{
				evSold.SetDataAndActivate(cardId, cost, currency);
			}
			
        }
        return ret;
    }

    public override void Reset()
    {
        libraryCards.Clear();
        deck.Clear();
        cardsCount.Clear();
    }
}
