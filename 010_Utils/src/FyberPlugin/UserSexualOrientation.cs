namespace FyberPlugin
{
	/// <summary>
	/// Orientation values with lowercase names, numbered from straight 0 through unknown 3.
	/// </summary>
	public enum UserSexualOrientation
	{		
		straight,
		bisexual,
		gay,
        unknown
	};
}
