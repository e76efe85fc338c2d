/*
 * Queues card ids and, on the next manager tick, sends one Card_add event per queued id in order
 * before clearing the queue, so no id is lost between ticks.
 */
using UnityEngine;

using System.Collections.Generic;

public class CardAddAnalyticsEvent : AnalyticsEventBase
{
    public List<string> cardIds = new List<string>();


    public void SetDataAndActivate(string cardId)
    {
        cardIds.Add(cardId);
        SetDirty();
    }

    protected override void Send()
    {
        for (int i = 0; i < cardIds.Count; i++)
        {
            AnalyticsManager.Instance.GetProvider<AnalyticsProviderHCSDK>().SendEvent("Card_add", "ID=" + cardIds[i]);
        }

        cardIds.Clear();
    }
}
