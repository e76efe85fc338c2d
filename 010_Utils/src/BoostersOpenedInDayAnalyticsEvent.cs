/*
 * Counts boosters opened per day and hands each finished day's total to the interval-based base
 * class. AddBoosters adds to the count and saves it at once. Update compares the current day
 * number with the stored one; on a new day it passes the total to SetIndicator, resets the count
 * and saves. Day number and count persist in one profile property as "day;count", loaded in Init,
 * so a total left at exit is handed over on the first Update after a later launch.
 */
using System;
using UnityEngine;


public class BoostersOpenedInDayAnalyticsEvent : IntervalBasedAnalyticsEvent
{
    private const int periodDuration = 86400; // 24 hours
    private const char delimiterInProperty = ';';


    private int boostersCount;
    private int lastPeriodNumber = -1;


    /// <summary>
    /// The static fields passed here are declared below, but static initialisers run before any
    /// instance is constructed, so the base receives the filled values.
    /// </summary>
    public BoostersOpenedInDayAnalyticsEvent()
        : base(keyForIntervalProperties, intervals)
    {
    }


    private static readonly string keyForIntervalProperties = "BOOSTERS_OPENED_IN_DAY_INTERVAL";
    private static readonly Interval[] intervals = new Interval[]
    {
        new Interval(1, 1, false), 
        new Interval(2, 5, false), 
        new Interval(6, 10, false),
        new Interval(11, 25, false),
        new Interval(26, 50, false),
        new Interval(51, 100, false),
        new Interval(100, float.PositiveInfinity, false)
    };

    private static readonly string keyForProperties = "BOOSTERS_OPENED_IN_DAY_EVENT";


    public override void Init()
    {
        base.Init();
        LoadData();
    }

    public void AddBoosters(int count = 1)
    {
        boostersCount += count;
        StoreData();
    }

    public override void Update()
    {
        // Counts whole 86400-second periods; lastPeriodNumber starts at -1, so with no stored data
        // the first Update always rolls over and passes the current count.
        int currentPeriodNumber = TimeUtils.GetTimeFromLocalZero() / periodDuration;
        if (currentPeriodNumber > lastPeriodNumber)
        {
            lastPeriodNumber = currentPeriodNumber;
            // Example: stored "19799;12" with current period 19800 gives SetIndicator(12), then
            // stores "19800;0".
            SetIndicator(boostersCount);
            
            boostersCount = 0;
            StoreData();
        }

        // The rollover runs before base.Update in the same call.
        base.Update();
    }

    protected override void Send()
    {
        Interval interval = GetCurrentInterval();
        // An interval of 6 to 10 yields "Count_6_10", and the one with an infinite Max yields
        // "Count_100_more".
        string str = "Count_" + (int)interval.Min + "_";
        if (interval.Max == float.PositiveInfinity)
        {
            str += "more";
        }
        else 
        {
            str += (int)interval.Max;
        }

        AnalyticsManager.Instance.GetProvider<AnalyticsProviderHCSDK>().SendEvent("Boosters_opened_in_day", str);
    }


    private void LoadData()
    {
        var profileComponent = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileLocalProperties>();
        var storedValue = profileComponent.GetProperty(keyForProperties);
        if (storedValue != null)
        {
            try
            {
                // Both parts are parsed before either field is assigned, so a missing part or a
                // non-number leaves the defaults and is only logged.
                var splittedData = storedValue.Split(new char[] { delimiterInProperty }, StringSplitOptions.RemoveEmptyEntries);
                int storedPeriodNumber = int.Parse(splittedData[0]);
                int storedBoostersCount = int.Parse(splittedData[1]);

                lastPeriodNumber = storedPeriodNumber;
                boostersCount = storedBoostersCount;
            }
            catch (Exception)
            {
                DebugExtension.Log("Error while loading fata for BoostersOpenedInDayAnalyticsEvent");
                return;
            }
        }
    }

    private void StoreData()
    {
        var str = lastPeriodNumber.ToString() + delimiterInProperty + boostersCount;

        var profileComponent = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileLocalProperties>();
        profileComponent.SetProperty(keyForProperties, str);
    }
}
