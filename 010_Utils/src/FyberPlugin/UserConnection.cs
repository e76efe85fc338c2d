namespace FyberPlugin
{
	/// <summary>
	/// User connection kinds with lowercase names: wifi is 0 and three_g is 1.
	/// </summary>
	public enum UserConnection
	{
		wifi,		
		three_g,
	};
}
