using UnityEngine;

/// <summary>
/// The game's logging and debug-drawing facade over UnityEngine.Debug.
/// </summary>
public static class DebugExtension
{
	public static void Log(object message)
	{
		Debug.Log(message);
	}

	public static void LogWarning(object message)
	{
		Debug.LogWarning(message);
	}

	public static void LogError(object message)
	{
		Debug.LogError(message);
	}

	/// <summary>
	/// Draws the path as lines between its consecutive points.
	/// </summary>
	public static void DrawPolyLine(ZalranexPath path)
	{
		for (int i = 1; i < path.Length; i++)
			Debug.DrawLine(path[i - 1], path[i]);
	}

	/// <summary>
	/// Draws edges given as consecutive pairs of points: (0,1), (2,3), ...; an odd last point is
	/// ignored.
	/// </summary>
	public static void DrawEdges(Vector3[] edges)
	{
		for (int i = 1; i < edges.Length; i += 2)
			Debug.DrawLine(edges[i - 1], edges[i]);
	}
}
