/*
 * Defines three one-shot achievements that compare event arguments with configured IDs. The first
 * matches a battle win by campaign, level and match. The second matches a level unlock by campaign
 * and level. The third matches a campaign unlock. Each subscribes only while incomplete and
 * ignores events that carry too few arguments.
 */
using UnityEngine;

public class PassLevelAchievement : BaseAchievement
{
	[SerializeField]
	private string CampaingID;
	[SerializeField]
	private string LevelID;
	[SerializeField]
	private int MatchID;
	
	public override void Init(AchievementManager mngr)
	{
		base.Init (mngr);
		
		if (!isComplete)
		{		
			mngr.Subscribe(AchievementManager.AchievementEvent.AchBattleWin, onEvent);
		}
	}
	
	public override void onEvent(AchievementManager.AchievementEvent e, object[] p)
	{
		if (p.Length > 2 && !isComplete)
		{			
			string campID = (string)p[0];		
			string levelID = (string)p[1];		
			// The match number must arrive as a boxed int, and the two IDs as strings.
			int matchID = (int)p[2];
			
			// All three values must match. A win on the right level but in a different match does
			// not complete the achievement.
			if (CampaingID == campID && LevelID == levelID && MatchID == matchID)
			{
                isComplete = true;

                OnComplete();
            }
		}
	}
}

public class UnlockLevelAchievement : BaseAchievement
{
	[SerializeField]
	private string CampaingID;
	[SerializeField]
	private string LevelID;
	
	public override void Init(AchievementManager mngr)
	{
		base.Init (mngr);
		
		if (!isComplete)
		{		
			mngr.Subscribe(AchievementManager.AchievementEvent.AchLevelUnlocked, onEvent);
		}
	}
	
	public override void onEvent(AchievementManager.AchievementEvent e, object[] p)
	{
		if (p.Length > 1 && !isComplete)
		{	
			string campID = (string)p[0];	
			string levelID = (string)p[1];			
						
			// Both the campaign and the level must match, because level IDs are checked together
			// with their campaign.
			if (CampaingID == campID && LevelID == levelID)
			{
                isComplete = true;

                OnComplete();
            }
		}
	}
}

public class UnlockCampaignAchievement : BaseAchievement
{
	[SerializeField]
	private string CampaingID;
	
	public override void Init(AchievementManager mngr)
	{
		base.Init (mngr);
		
		if (!isComplete)
		{		
			mngr.Subscribe(AchievementManager.AchievementEvent.AchCampaignUnlocked, onEvent);
		}
	}
	
	public override void onEvent(AchievementManager.AchievementEvent e, object[] p)
	{
		if (p.Length > 0 && !isComplete)
		{			
			string campID = (string)p[0];		
			
			// A single matching campaign unlock completes this achievement.
			if (CampaingID == campID)
			{
                isComplete = true;

                OnComplete();
            }
		}
	}
}
