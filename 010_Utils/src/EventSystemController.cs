/*
 * Keeps a persistent EventSystem and forces it back in as EventSystem.current each frame; Enable
 * and Disable toggle its GameObject.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(EventSystem))]
public class EventSystemController : SingletonMonoBehaviour<EventSystemController>
{

	private EventSystem system;

	protected override void Awake()
	{
		DontDestroyOnLoad(this);

		base.Awake();
		system = GetComponent<EventSystem>();
	}

	void Update()
	{
		// If anything else became current, it is replaced with this one.
		if (EventSystem.current != system)
		{
			EventSystem.current = system;
		}
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}

	public void Enable()
	{
		gameObject.SetActive(true);
	}


}
