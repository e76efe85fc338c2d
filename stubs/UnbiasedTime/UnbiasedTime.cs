// Stand-in for a third-party Unity plugin giving cheat-resistant device time: own code, written from how the game calls it.
using System;

/// <summary>Device time; the stand-in has no protected clock, so it answers the device's local time.</summary>
public class UnbiasedTime
{
    static UnbiasedTime instance;

    public static UnbiasedTime Instance => instance ??= new UnbiasedTime();

    public DateTime Now() => DateTime.Now;
}
