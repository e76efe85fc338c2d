/*
 * Completes the achievement when the local player wins a battle in which every card they applied
 * has a phase found in the allowed list. Battle begin sets the success flag and attaches
 * OnCardApplied to the local player's card observer, and battle end detaches it. Any applied card
 * whose description is found and whose phase is not allowed clears the flag. The win event then
 * copies the flag into isComplete.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WinWithAllowedCardsPhasesAchievement  : BaseAchievement
{
    [SerializeField]
    private List<int> allowedCardsPhases;

    /// <summary>
    /// True until a disallowed card is applied in the current battle; set back to true at each
    /// battle begin.
    /// </summary>
    private bool sucsess = true;
    public override void Init(AchievementManager mngr)
    {
        base.Init(mngr);
        if(!isComplete)
        {
            mngr.Subscribe( AchievementManager.AchievementEvent.AchBattleWin, onEvent);
            mngr.Subscribe(AchievementManager.AchievementEvent.AchBattleBegin, onBattleBegin);
            mngr.Subscribe(AchievementManager.AchievementEvent.AchBattleEnd, onBattleEnd);
        }
    }
    public override void onEvent(AchievementManager.AchievementEvent e, object[] p)
    {
        if(!isComplete)
        {
            // A battle with no cards applied leaves the flag true, so winning it completes the
            // achievement.
            isComplete = sucsess;
            if(isComplete)
            {
                OnComplete();
            }
        }
    }

    private void OnCardApplied(string cardID)
    {
        if (!isComplete)
        {
            HCPlayerProfileCards profilecomponenet = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCards>();
            // The card is checked only when the profile cards component exists; otherwise it does
            // not affect the flag.
            if (profilecomponenet != null)
            {
                CardDescription targetCard = CardDescriptionsController.GetCardDescriptionById(cardID);
                
                // Cards without a description are ignored rather than counted as disallowed.
                if (targetCard != null)
                {
                    // With allowed phases {1,2}, one card of phase 3 clears the flag, and the
                    // later win does not complete the achievement.
                    if(!allowedCardsPhases.Contains(targetCard.phase))
                    {
                        sucsess = false;
                    }
                }
            }
        }
    }
    private void onBattleBegin(AchievementManager.AchievementEvent e, object[] p)
    {
        sucsess = true;
        PlayersController playersController = BattleControllers.GetPlayersController();
        if (playersController != null)
        {
            Player player = playersController.GetLocalPlayer();
            if (player != null)
            {
                player.ApplyCardObserver.Subscribe(OnCardApplied);
            }
        }
    }
    private void onBattleEnd(AchievementManager.AchievementEvent e, object[] p)
    {
        PlayersController playersController = BattleControllers.GetPlayersController();
        if (playersController != null)
        {
            Player player = playersController.GetLocalPlayer();
            if (player != null)
            {
                player.ApplyCardObserver.UnSubscribe(OnCardApplied);
            }
        }
    }
}
