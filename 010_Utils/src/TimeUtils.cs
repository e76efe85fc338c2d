using System;

/// <summary>
/// Whole-second time stamps read from HCTime, so time protection applies to them.
/// </summary>
public static class TimeUtils
{
	private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);

	/// <summary>
	/// Seconds since 1970-01-01 UTC.
	/// </summary>
	public static int GetTimeFromEpoch()
	{
		return (int)(HCTime.GetTime().ToUniversalTime() - Epoch).TotalSeconds;
	}

	/// <summary>
	/// Seconds since 1970-01-01 on the device's local clock face, so whole days of this count
	/// (value / 86400) change at local midnight.
	/// </summary>
	public static int GetTimeFromLocalZero()
	{
		return (int)(HCTime.GetTime().ToLocalTime() - Epoch).TotalSeconds;
	}

	/// <summary>
	/// Splits a duration into { seconds, minutes, hours }, with a fourth entry for whole days
	/// when there is at least one. Negative durations count as zero.
	/// </summary>
	public static int[] SplitTime(int seconds)
	{
		if (seconds < 0)
			seconds = 0;
		int days = seconds / 86400;
		int[] parts = { seconds % 60, seconds / 60 % 60, seconds / 3600 % 24, days };
		return days > 0 ? parts : new[] { parts[0], parts[1], parts[2] };
	}
}
