/*
 * Forwards a button click as a global event. An optional UIEventFilter on the same object can
 * block it. Start adds SendEvent to the Button's onClick only if the scene does not already wire
 * it persistently, so one click does not send the event twice.
 */
using System;
using UnityEngine.UI;

public class UIEventSender : UnityEngine.MonoBehaviour
{
	public GlobalEvents m_eventToSend;

	private UIEventFilter eventFilter;

	/// <summary>
	/// Nothing is sent while the event is None or while a present filter denies the click.
	/// </summary>
	public void SendEvent()
	{
		bool flag = true;
		if (eventFilter != null)
		{
			flag = eventFilter.CheckGranted();
		}
		if (flag && m_eventToSend != GlobalEvents.None)
		{
			EventManager.SendEvent(m_eventToSend, base.gameObject);
		}
	}

	private void Start()
	{
		Button component = base.gameObject.GetComponent<Button>();
		Button.ButtonClickedEvent onClick = component.onClick;
		this.eventFilter = base.gameObject.GetComponent<UIEventFilter>();
		bool flag = false;
		for (int i = 0; i < onClick.GetPersistentEventCount(); i++)
		{
			UnityEngine.Object persistentTarget = onClick.GetPersistentTarget(i);
			string persistentMethodName = onClick.GetPersistentMethodName(i);
			if (persistentTarget == this && persistentMethodName == "SendEvent")
			{
				flag = true;
			}
		}
		if (!flag)
		{
			onClick.AddListener(new UnityEngine.Events.UnityAction(this.SendEvent));
		}
	}
}
