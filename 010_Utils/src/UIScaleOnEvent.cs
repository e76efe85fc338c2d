/*
 * Each time the configured global event fires, switches this object's local scale between
 * scaleFactor and one. The first event applies scaleFactor.
 */
using System;
using UnityEngine;

public class UIScaleOnEvent : MonoBehaviour
{
	[SerializeField]
	private GlobalEvents scaleEvent = GlobalEvents.None;

	/// <summary>
	/// Records the event actually subscribed in Start, so OnDestroy unsubscribes from that event
	/// even if scaleEvent changes later.
	/// </summary>
	private GlobalEvents subscibedEvent;

	private bool isScaled;

	[SerializeField]
	private Vector3 scaleFactor = Vector3.one;

	private void Start()
	{
		if (this.scaleEvent != GlobalEvents.None)
		{
			EventManager.Subsribe(this.scaleEvent, new System.Action<object>(this.OnScaleEvent));
			this.subscibedEvent = this.scaleEvent;
		}
	}

	private void OnDestroy()
	{
		if (this.subscibedEvent != GlobalEvents.None)
		{
			EventManager.Unsubsribe(this.subscibedEvent, new System.Action<object>(this.OnScaleEvent));
		}
	}

	private void OnScaleEvent(object param)
	{
		if (this.isScaled)
		{
			base.transform.localScale = Vector3.one;
			this.isScaled = false;
		}
		else
		{
			base.transform.localScale = this.scaleFactor;
			this.isScaled = true;
		}
	}
}
