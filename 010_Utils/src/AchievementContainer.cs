/*
 * Groups the AchievementDescriptor components found under this object into one list and passes
 * calls on to them. Init hands the manager down, CollectAchievementDataForSync writes each
 * descriptor's progress into a shared dictionary, and ForceSet forwards an index to every
 * descriptor. The list is built in Awake, so the other members rely on Awake having run. Bronze,
 * Silver and Gold are just the first three entries in hierarchy order.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class AchievementContainer : MonoBehaviour
{
    [SerializeField]
    string unicID;

    public string UnicID { get { return unicID; } }

    [HideInInspector]
    public List<AchievementDescriptor> achievementsDescriptors;


	void Awake ()
    {
        // GetComponentsInChildren fills the list in hierarchy order and also picks up a descriptor
        // on this object itself.
        achievementsDescriptors = new List<AchievementDescriptor>();
        GetComponentsInChildren<AchievementDescriptor>(achievementsDescriptors);
	}


    AchievementDescriptor Bronze
    {
        get
        {
            // Tiers are positional, so with fewer than three descriptors the missing tiers are
            // null.
            if (achievementsDescriptors.Count > 0)
            {
                return achievementsDescriptors[0];
            }
            else
            {
                return null;
            }
        }
    }

    AchievementDescriptor Silver
    {
        get
        {
            if (achievementsDescriptors.Count > 1)
            {
                return achievementsDescriptors[1];
            }
            else
            {
                return null;
            }
        }
    }

    AchievementDescriptor Gold
    {
        get
        {
            if (achievementsDescriptors.Count > 2)
            {
                return achievementsDescriptors[2];
            }
            else
            {
                return null;
            }
        }
    }

    AchievementDescriptor getAchievementByID(int ID)
    {
        if (ID < achievementsDescriptors.Count)
        {
            return achievementsDescriptors[ID];
        }
        else
        {
            return null;
        }
    }

    public void Init(AchievementManager mngr)
    {
        foreach (AchievementDescriptor descriptor in achievementsDescriptors)
        {
            descriptor.Init(mngr);
        }
    }

    public void CollectAchievementDataForSync(ref Dictionary<int, int> data)
    {
        if (achievementsDescriptors != null && data != null)
        {
            foreach (AchievementDescriptor descriptor in achievementsDescriptors)
            {
                int configIndex = descriptor.ConfigIndex;
                // Progress is stored as a whole percent and truncated, so 0.376 gives 37. Two
                // descriptors with the same ConfigIndex overwrite each other's entry.
                int progress = (int)(descriptor.PercentageProgress*100.0f);
                data[configIndex] = progress;
            }
        }
    }

    public void ForceSet(int index)
    {
        foreach (AchievementDescriptor descriptor in achievementsDescriptors)
        {
            descriptor.ForceSet(index);
        }
    }
}
