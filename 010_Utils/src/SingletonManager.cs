/*
 * Instantiates each configured prefab once in Awake as a child of this object, and can mark the
 * object to survive scene loads so those children persist with it. OnApplicationQuit sets
 * exitDetect, so OnDestroy logs an error only when a persistent manager is destroyed while the
 * application is still running.
 */
using UnityEngine;

public class SingletonManager : MonoBehaviour
{
	private bool m_initialized = false;
	[SerializeField]
	private GameObject[] m_singletones;
	
	[SerializeField]
	private bool m_doNotDestroyOnLoad = false;

	bool exitDetect = false;

	void OnLevelWasLoaded() {
        if (m_doNotDestroyOnLoad)
            DontDestroyOnLoad(gameObject);
	}

	void Awake()
	{
        exitDetect = false;

		if (m_doNotDestroyOnLoad)
		{
			DontDestroyOnLoad(gameObject);
		}

		if (!m_initialized)
		{
			m_initialized = true;
			if (m_singletones != null)
			{
				foreach (var singleton in m_singletones)
				{
					GameObject singletonObject = Instantiate(singleton) as GameObject;
					singletonObject.transform.SetParent(transform);
				}
			}
		}
	}

    void OnDestroy() {
        if (m_doNotDestroyOnLoad && !exitDetect)
            DebugExtension.LogError("SingletonManager donotDestroyOnLoad failed!");
    }

    void OnApplicationQuit() {
        exitDetect = true;
    }
}
