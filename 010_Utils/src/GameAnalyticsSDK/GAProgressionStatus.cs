namespace GameAnalyticsSDK
{
	/// <summary>
	/// Progression statuses Start 1, Complete 2 and Fail 3, with no member at zero.
	/// </summary>
	public enum GAProgressionStatus
	{
		Start	= 1,
		Complete	= 2,
		Fail	= 3,
	}
}
