/*
 * Represents one achievement built from sub-achievements on this object and its children, with
 * rewards taken from this same object. Sub-achievements report back through CheckComplete, which
 * marks the achievement complete once all of them are complete and flags the manager dirty.
 * Progress is read from the first sub-achievement only. ForceSet lets a caller complete the
 * achievement by its config index. Init must run after Awake so that the manager reaches every
 * sub-achievement.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementDescriptor : MonoBehaviour
{
    [SerializeField]
    string unicID;
    [SerializeField]
    int configIndex;

    [HideInInspector]
    public List<BaseAchievement> subAchievements;
    [HideInInspector]
    public List<RewardBase> rewards;
    AchievementManager achievementManager;
    //Achievement configuration data

    [SerializeField]
    string titleID;
    [SerializeField]
    string descriptionID;
    [SerializeField]
    HCString spriteName;

    public GlobalEvents viewButtonEvent = GlobalEvents.UIShowWorldMap;

    public string UnicID { get { return unicID; } }
    public int ConfigIndex { get { return configIndex; } }
    
    public bool IsComplete { get; private set; }
    public bool RewardTaken { get; private set; }
    public string TitleID { get { return titleID; } }
    public string DescriptionID { get { return descriptionID; } }
    public string SpriteName { get { return spriteName.ToString(); } }

    public float PercentageProgress
    {
        get
        {
            if (IsComplete)
            {
                return 1.0f;
            }
             // Only the first sub-achievement counts. A collect type gives CurrentAmount over
             // AmountToCollect, so 3 of 10 is 0.3, and any other type gives 0 or 1. With an
             // AmountToCollect of zero the float division yields infinity or NaN rather than
             // throwing.
             if (subAchievements.Count > 0)
            {
                BaseCollectAchievement baseCollect = subAchievements[0] as BaseCollectAchievement;
                if (baseCollect == null)
                {
                    return subAchievements[0].IsComplete ? 1.0f : 0f;
                }
                float res = (float)baseCollect.CurrentAmount / baseCollect.AmountToCollect;
                return res;
            }
            return 0f;
        }
    }

    void Awake()
    {
        subAchievements = new List<BaseAchievement>();
        rewards = new List<RewardBase>();
        // Rewards come only from this object, while GetComponentsInChildren also picks up
        // sub-achievements on this object itself.
        GetComponents<RewardBase>(rewards);
        GetComponentsInChildren<BaseAchievement>(subAchievements);
    }

    public void Init(AchievementManager mngr)
    {
        achievementManager = mngr;
        foreach (BaseAchievement achievement in subAchievements)
        {
            achievement.Init(mngr);
        }
    }

    public void CheckComplete()
    {
        // An empty sub-achievement list counts as complete. The check can run more than once, and
        // it logs and marks the manager dirty again each time.
        bool complete = true;
        foreach (BaseAchievement achievement in subAchievements)
        {
            if (!achievement.IsComplete)
            {
                complete = false;
                break;
            }
        }
        if (complete)
        {
            Debug.Log("AchievementGet!!!! " + TitleID);
            if (achievementManager)
            {
                achievementManager.SetDirty();
            }
            IsComplete = true;
        }
    }

    public void SetCompleted(bool c)
    {
        IsComplete = c;
    }

    public void ApplyRewards()
    {
        foreach (var item in rewards)
        {
            item.Apply();
        }
        RewardTaken = true;
    }

    internal void SetRewardTaken(bool p)
    {
        RewardTaken = p;
    }

    public void ForceSet(int index)
    {
        if (index == configIndex)
        {
            foreach (BaseAchievement achievement in subAchievements)
            {
                // IsSubclassOf is false for BaseCollectAchievement itself, so only derived collect
                // types get their amount filled to the target before they are marked complete.
                if (achievement.GetType().IsSubclassOf(typeof(BaseCollectAchievement)))
                {
                    BaseCollectAchievement baseCollect = achievement as BaseCollectAchievement;
                    baseCollect.SetCurrentAmount(baseCollect.AmountToCollect);
                }
                achievement.SetComplete(true);
            }
            CheckComplete();
        }
    }
}
