namespace GameAnalyticsSDK
{
	/// <summary>
	/// Platform codes: None is 0, iOS is 1 and Android is 2.
	/// </summary>
	public enum GAPlatform
	{
		None    = 0,
		iOS		= 1,
		Android	= 2,
	}
}
