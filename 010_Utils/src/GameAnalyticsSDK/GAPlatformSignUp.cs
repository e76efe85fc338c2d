namespace GameAnalyticsSDK
{
	/// <summary>
	/// Sign-up platform codes numbered from zero: iOS 0, Android 1.
	/// </summary>
	public enum GAPlatformSignUp
	{
		iOS		= 0,
		Android	= 1,
	}
}
