namespace FyberPlugin
{
	/// <summary>
	/// Gender values with lowercase names: male 0, female 1, other 2.
	/// </summary>
	public enum UserGender
	{		
		male,
		female,
		other
	};
}
