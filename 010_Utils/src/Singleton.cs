using UnityEngine;

/// <summary>
/// Component singleton: Instance is the live T in the scene. If there is none, a new GameObject
/// carrying T is created when TPolicy is SingletoPolicyCreate (never once the application is
/// quitting); otherwise Instance is null.
/// </summary>
public class Singleton<T, TPolicy> : MonoBehaviour where T : MonoBehaviour where TPolicy : SingletoPolicy
{
	private static T instance;

	/// <summary>
	/// Set when the application starts quitting; callers skip Instance then, so that no new
	/// instance is created during shutdown.
	/// </summary>
	public static bool IsQuiting { get; private set; }

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<T>();
				if (instance == null && !IsQuiting && typeof(SingletoPolicyCreate).IsAssignableFrom(typeof(TPolicy)))
					instance = new GameObject(typeof(T).Name).AddComponent<T>();
			}
			return instance;
		}
	}

	protected virtual void OnApplicationQuit()
	{
		IsQuiting = true;
	}
}
