/*
 * Tracks whether the local player applies cards in the exact order given by the configured list
 * within one battle. Battle begin resets the step counter and attaches OnCardApplied to the local
 * player's card observer, and battle end detaches it. Each applied card either advances the
 * counter on a match or drops it to zero on a mismatch, and reaching the list length completes the
 * achievement.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UseCardCombinationAchievement : BaseAchievement
{
    [SerializeField]
    private List<string> combination;
    /// <summary>
    /// Index of the next card expected from combination; stays between zero and combination.Count.
    /// </summary>
    private int combinationStep = 0;
    public override void Init(AchievementManager mngr)
    {
        base.Init(mngr);
        // Battle handlers are registered only for an achievement that is not yet complete.
        if(!isComplete)
        {
            mngr.Subscribe(AchievementManager.AchievementEvent.AchBattleBegin, onBattleBegin);
            mngr.Subscribe(AchievementManager.AchievementEvent.AchBattleEnd, onBattleEnd);
        }
    }
    private void OnCardApplied(string cardID)
    {
        if (!isComplete)
        {
            if(combinationStep < combination.Count)
            {
                if(combination[combinationStep] == cardID)
                {
                    combinationStep ++;
                }
                else
                {
                    // A mismatching card is not checked again against the first entry: with
                    // combination A,B,C, the sequence A,A,B,C goes to steps 1,0,0,0 and does not
                    // complete.
                    combinationStep = 0;
                }
                // Checked after the step moves, so completion fires on the card that fills the
                // last slot; an empty combination never gets here because the outer check fails.
                if(combinationStep == combination.Count)
                {
                    isComplete = true;
                    OnComplete();
                }
            }
        }
    }
    private void onBattleBegin(AchievementManager.AchievementEvent e, object[] p)
    {
        combinationStep = 0;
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
