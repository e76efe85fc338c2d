namespace FyberPlugin
{
	/// <summary>
	/// Education levels with lowercase names, numbered from other 0 through doctorate 8.
	/// </summary>
	public enum UserEducation
	{
		other,
		none,	
		high_school,
		in_college,
		some_college,
		associates,
		bachelors,
		masters,
		doctorate,
	};
}
