/*
 * Returns the current time, from UnbiasedTime when ApplicationSettings.timeProtect is set and from
 * the system UTC clock otherwise.
 */
using UnityEngine;
using System;

public static class HCTime {

    static HCTime(){ }

    public static DateTime GetTime(){
        DateTime currentDate = ApplicationSettings.timeProtect ? UnbiasedTime.Instance.Now() : DateTime.UtcNow;
        return currentDate;
    }


}
