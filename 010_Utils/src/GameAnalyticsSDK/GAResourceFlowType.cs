namespace GameAnalyticsSDK
{
	/// <summary>
	/// Resource flow directions Source 1 and Sink 2, so a default zero value matches neither.
	/// </summary>
	public enum GAResourceFlowType
	{
		Source      = 1,
		Sink		= 2
	}
}
