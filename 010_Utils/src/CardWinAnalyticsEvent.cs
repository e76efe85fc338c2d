/*
 * Queues the IDs of won cards and, once the event is dirty, sends one Card_win event per queued ID
 * before emptying the queue.
 */
using System.Collections.Generic;

public class CardWinAnalyticsEvent : AnalyticsEventBase
{
	public List<string> cardIds = new List<string>(); 
	
	public CardWinAnalyticsEvent()
	{
	}
	
	public void SetDataAndActivate(string cardId)
	{
		cardIds.Add(cardId);
		SetDirty();
	}

	protected override void Send()
	{
		for (int i = 0; i < cardIds.Count; i++)
		{
			AnalyticsManager.Instance.GetProvider<AnalyticsProviderHCSDK> ().SendEvent("Card_win", "ID=" + cardIds[i]);
		}
		// Clearing after the loop keeps the next send from repeating IDs already reported.
		cardIds.Clear();
	}
}
