/*
 * A rate rule that passes once a given match of a given level in a given campaign is recorded as
 * true in the player's campaign profile.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

namespace Utils.Rate
{
	public class LevelPassRule : RateRuleBase
	{
		[SerializeField]
		int _campaignIndex;

		[SerializeField]
		int _levelIndex;

		[SerializeField]
		int _matchIndex;

		public override bool Pass()
		{
			LevelSequenceDescriptor campaignDescriptor = SingletonMonoBehaviour<CampaignsController>.Instance.GetCampaignByIndex(_campaignIndex);
			string campaignName = campaignDescriptor.name;

			HCPlayerProfileCompain campaignProfile = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCompain>();

			if(campaignProfile != null)
			{
				Dictionary<string, storeLevel> campaignLevels = campaignProfile.getLevels(campaignName);

				if(campaignLevels != null && campaignLevels.Count > _levelIndex)
				{
					// The level is chosen by its position in the key enumeration; for example,
					// _levelIndex 2 takes the third key and needs a Count of at least 3.
					string levelName = campaignLevels.Keys.ElementAt(_levelIndex);
					List<bool> matches = campaignLevels[levelName].matches;

					if(_matchIndex < matches.Count)
					{
						return matches[_matchIndex];
					}
				}
			}

			// A missing profile, level or match reads as not passed.
			return false;
		}
	}
}
