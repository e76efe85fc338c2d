/*
 * Listens for one global event and, when it fires, either loads a scene through the level load
 * controller or activates this GameObject. With acceptAdditionalParams set, an event parameter
 * that is neither null nor a GameObject is appended to m_loadSceneParam after a semicolon: "mode"
 * with parameter 3 gives "mode;3".
 */
using UnityEngine;

public class UIShowScreenOnEvent : MonoBehaviour
{
	[SerializeField]
	private GlobalEvents m_eventToTrack;

	[SerializeField]
	private bool m_loadScene;

	[SerializeField]
	private string m_sceneName = string.Empty;

	[SerializeField]
	private string m_loadSceneParam = string.Empty;

	[SerializeField]
	private bool acceptAdditionalParams;

	void Awake()
	{
		if(m_eventToTrack != GlobalEvents.None)
		{
			EventManager.Subsribe (m_eventToTrack, OnEvent);
		}
	}

	void OnDestroy()
	{
		EventManager.Unsubsribe(m_eventToTrack, OnEvent);
	}

	void OnEvent(object param)
	{
		if(m_loadScene)
		{
			string strParam = string.Empty;
			if(acceptAdditionalParams && param != null && (param as GameObject) == null)
			{
				strParam = ";" + param.ToString();
			}

			GlobalControllers.Instance.LevelLoadController.LoadLevel(m_sceneName, string.Empty, m_loadSceneParam + strParam);
		}
		else
		{
			gameObject.SetActive (true);
		}
	}
}
