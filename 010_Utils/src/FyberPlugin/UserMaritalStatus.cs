namespace FyberPlugin
{
	/// <summary>
	/// Marital status values numbered from single 0 through engaged 4.
	/// </summary>
	public enum UserMaritalStatus
	{		
		single,
		relationship,
		married,
		divorced,
		engaged,
	};
}
