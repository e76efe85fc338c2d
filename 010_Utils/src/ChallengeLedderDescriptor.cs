/*
 * Ladder-style level sequence in which starting a level normally costs one LedderAttempt unit of
 * money, and losing a match wipes the current level's progress through CampaignsController.
 * Winning marks the match done, records it in the player profile and pays rewards. RewardBooster
 * rewards are held back when the level was already Passed. Clearing the last match of a level
 * resets its matches, marks the level Passed and records that in the profile.
 */
using System;
using UnityEngine;

public class ChallengeLedderDescriptor : LevelSequenceDescriptor
{
    /// <summary>
    /// Set on each win: true when boosters were withheld because the level was already Passed,
    /// false otherwise.
    /// </summary>
    public bool hideSpesialRewards = false;

    #region Public methods

    public override void LoseActiveMatch()
    {
        // Resets the selected level and saves, so a single loss restarts the level from its first
        // match.
        CampaignsController.Instance.ResetCurrentLevel();
    }

    public override bool StartSelectedLevel(bool startfree = false)
    {
        bool bStarted = false;

        string sceneName = SelectedLevel.SceneName;
        // selectMatch picks the first uncompleted match and resets its game conditions, and it
        // must run before getCurrentMatch reads the match.
        SelectedLevel.selectMatch();
        LevelMatch match = SelectedLevel.getCurrentMatch();
        HCPlayerProfileMoney profileMoney = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileMoney>();
        // Without the money profile component or a current match, nothing loads and false is
        // returned.
        if (profileMoney != null && match != null)
        {
            // A free start skips the attempt check. Otherwise one attempt must be affordable, and
            // it is spent before loading begins.
            if (startfree)
            {
                DebugExtension.Log("Starting load level - " + sceneName);

                // The analytics event fires only when a level that is already Passed is replayed
                // from its first match.
                if (SelectedLevel.locationType == LocationType.Passed && match.ID == 0)
                {
                    LadderCompleteRestartAnalyticsEvent eventPassedFirstMatch = AnalyticsManager.Instance.GetEvent<LadderCompleteRestartAnalyticsEvent>();
                    eventPassedFirstMatch.Activate(SelectedLevel.name);
                }
                
                // levelToLoad is set before LoadLevel is asked to load the scene.
                GameOptions.GetInstance().levelToLoad = sceneName;
                GlobalControllers.Instance.LevelLoadController.LoadLevel(sceneName, "GameWorld", string.Empty);
                bStarted = true;
            }
            else if (profileMoney.IsCanPay(Money.InternalType.LedderAttempt, 1))
            {
                profileMoney.ChangeMoney(Money.InternalType.LedderAttempt, -1, true, true, true, true);

                DebugExtension.Log("Starting load level - " + sceneName);

                if (SelectedLevel.locationType == LocationType.Passed && match.ID == 0)
                {
                    LadderCompleteRestartAnalyticsEvent eventPassedFirstMatch = AnalyticsManager.Instance.GetEvent<LadderCompleteRestartAnalyticsEvent>();
                    eventPassedFirstMatch.Activate(SelectedLevel.name);
                }
                
                GameOptions.GetInstance().levelToLoad = sceneName;
                GlobalControllers.Instance.LevelLoadController.LoadLevel(sceneName, "GameWorld", string.Empty);
                bStarted = true;
            }
            else
            {
                DebugExtension.LogError("No attempts!");
            }
        }

        return bStarted;
    }

    public override void Reset()
    {
        // Every level is reopened as Normal, not Locked, and the whole campaign is saved right
        // away.
        foreach (LevelDescriptor level in levels)
        {
            foreach (LevelMatch match in level.avaliableMatches)
            {
                match.completed = false;
            }
            level.locationType = LocationType.Normal;
        }

        HCPlayerProfileCompain profile = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCompain>();
        profile.StoreCampaign(this);
    }

    public override void WinActiveMatch()
    {
        LevelMatch match = SelectedLevel.getCurrentMatch();
        int avaliableMathesCount = SelectedLevel.GetMatchesCount();
        match.Complete();

        HCPlayerProfileCompain profile = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCompain>();
        profile.CompleteMatch(name, SelectedLevel.name, match.ID);
        // The Passed check sees the state from before this win, so replays of a finished level
        // withhold RewardBooster rewards, matched by exact type.
        if (SelectedLevel.locationType == LocationType.Passed)
        {
            hideSpesialRewards = true;
            match.ApplyRewards(new Type[] { typeof(RewardBooster) });
        }
        else
        {
            hideSpesialRewards = false;
            match.ApplyRewards();
        }

        // The match ID is compared with a position, so IDs must run from 0 to count-1.
        // SelectedLevel.Reset sets the level to Normal, which is why Passed is assigned after it.
        if (match.ID == SelectedLevel.GetMatchesCount() - 1)
        {
            SelectedLevel.Reset();
            SelectedLevel.locationType = LocationType.Passed;
            
            profile.ResetLevel(name, SelectedLevel.name);
            profile.CompleteAndLockLevel(name, SelectedLevel.name);

            SelectedLevel.isSelected = false;
        }
    }

    public override LevelDescriptor getNextLevel()
    {
        // If SelectedLevel isn't in the list, IndexOf gives -1. getNextLevel then returns the
        // first level, and getPreviousLevel returns null.
        int indexOfSelectedLevel = levels.IndexOf(SelectedLevel);
        if (indexOfSelectedLevel < levels.Count - 1)
        {
            return levels[indexOfSelectedLevel + 1];
        }

        return null;
    }

    public override LevelDescriptor getPreviousLevel()
    {
        int indexOfSelectedLevel = levels.IndexOf(SelectedLevel);
        if (indexOfSelectedLevel > 0)
        {
            return levels[indexOfSelectedLevel - 1];
        }

        return null;
    }

    #endregion

}
