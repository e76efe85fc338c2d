namespace GameAnalyticsSDK
{
	/// <summary>
	/// Severity levels that rise with their number, from Debug 1 to Critical 5.
	/// </summary>
	public enum GAErrorSeverity
	{
		Debug       = 1,
		Info		= 2,
		Warning		= 3,
		Error		= 4,
		Critical	= 5,
	}
}
