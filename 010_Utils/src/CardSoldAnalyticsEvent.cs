/*
 * Queues sold card ids, and on the next tick sends a Card_sold event plus a GameAnalytics source
 * resource event for each one. cost and currency keep only the last call's values, so every id
 * queued before that tick is reported with them.
 */
using UnityEngine;

using System.Collections.Generic;

using GameAnalyticsSDK;

public class CardSoldAnalyticsEvent : AnalyticsEventBase
{
    private int cost;
    private string currency;

    public List<string> cardIds = new List<string>();


    public void SetDataAndActivate(string cardId, int cost, string currency)
    {
        cardIds.Add(cardId);
        SetDirty();

        this.cost = cost;
        this.currency = currency;
    }

    protected override void Send()
    {
        for (int i = 0; i < cardIds.Count; i++)
        {
            AnalyticsManager.Instance.GetProvider<AnalyticsProviderHCSDK>().SendEvent("Card_sold", "ID=" + cardIds[i]);

            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, currency, cost, "SellCard", cardIds[i]);
        }

        cardIds.Clear();
    }
}
