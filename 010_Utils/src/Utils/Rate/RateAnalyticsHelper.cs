/*
 * Turns an answered rate dialog into the matching analytics event, with one method for each
 * trigger: mission, purchase or rare card.
 */
using UnityEngine;
using Utils.Analytics.Events;
using Utils.Rate;

namespace Utils.Rate
{
	[RequireComponent(typeof(RateController))]
	public class RateAnalyticsHelper : MonoBehaviour
	{
		public void MissionCompleted(RateAnalyticsData data)
		{
			// data must be a RateMissionAnalyticsData; any other type leaves missionData null.
			RateMissionAnalyticsData missionData = data as RateMissionAnalyticsData;

			// A ShowCount of 0 or 1 counts as the first dialog and sends the first-rate event
			// instead of the after-mission event.
			if(missionData.ShowCount <= 1)
			{
				RateFirstAnalyticsEvent firstEvent = new RateFirstAnalyticsEvent();
				firstEvent.SetDataAndActivate(data);
			}
			else
			{
				RateAfterMissionAnalyticsEvent afterEvent = new RateAfterMissionAnalyticsEvent();
				afterEvent.SetDataAndActivate(missionData);
			}
		}

		public void ProductPurchased(RateAnalyticsData data)
		{
			RateAfterPurchaseAnalyticsEvent afterEvent = new RateAfterPurchaseAnalyticsEvent();
			afterEvent.SetDataAndActivate(data);
		}

		public void RareCardOpened(RateAnalyticsData data)
		{
			RateAfterRareCardAnalyticsEvent afterEvent = new RateAfterRareCardAnalyticsEvent();
			afterEvent.SetDataAndActivate(data);
		}
	}
}
