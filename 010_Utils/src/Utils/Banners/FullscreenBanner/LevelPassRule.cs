/*
 * Passes only when the player's profile has the flag set for one match of one level of a chosen
 * campaign, each picked by index. It gives false when there is no profile component or too few
 * levels or matches.
 */
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Utils.Banners.FullscreenBanner
{
	[Serializable]
	public class LevelPassRule : BannerRule
	{
		[SerializeField] private int _campaignIndex;
		[SerializeField] private int _levelIndex;
		[SerializeField] private int _matchIndex;

		public LevelPassRule()
		{
			_ruleType = Rules.MinimumLevelRule;
		}

		public override bool Pass()
		{
			var campaign = SingletonMonoBehaviour<CampaignsController>.Instance.GetCampaignByIndex(_campaignIndex);
			var campaignName = campaign.name;
			var compainPC = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCompain>();
			if (compainPC != null)
			{
				var campaignLevels = compainPC.getLevels(campaignName);
				if (campaignLevels != null && campaignLevels.Count > _levelIndex)
				{
					// The level index counts keys in the order the levels collection enumerates
					// them.
					string levelId = campaignLevels.Keys.ElementAt(_levelIndex);
					var currentLevelMatches = campaignLevels[levelId].matches;
					if (_matchIndex < currentLevelMatches.Count)
						return currentLevelMatches[_matchIndex];
				}
			}

			return false;
		}
	}
}
