/// <summary>
/// Client-wide constants.
/// </summary>
public static class ClientConstValues
{
	/// <summary>
	/// Scenes by build index; index 0 is the starter scene, which loads Main.
	/// </summary>
	public enum Scenes
	{
		Main = 1
	}
}
