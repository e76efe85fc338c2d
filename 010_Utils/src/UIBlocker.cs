/*
 * Disables a Selectable and an EventTrigger while any of their channels is blocked. Each UIBlocker
 * keeps a count per channel it lists and registers with the UIBlockerManager singleton. The
 * manager forwards Block and Unblock for a channel to every blocker registered on it. The counts
 * let nested requests stack: the control is re-enabled only after each Block on every channel has
 * a matching Unblock.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class UIBlocker : MonoBehaviour
{
	public enum HCBlockChannel
	{
		deckBlocker,
		tutorial
	}

	[SerializeField]
	private HCBlockChannel[] blockers;

	/// <summary>
	/// Block count for each listed channel, starting at 0.
	/// </summary>
	private Dictionary<HCBlockChannel, int> values;

	private UnityEngine.UI.Selectable uiSelectable;

	private EventTrigger eventTrigger;

	private void Awake()
	{
		values = new Dictionary<HCBlockChannel, int>();
		HCBlockChannel[] array = blockers;
		foreach (HCBlockChannel hCBlockChannel in array)
		{
			// The manager adds this blocker once per channel; repeated calls leave its lists
			// unchanged.
			UIBlockerManager.Instance.RegisterBlocker(this);
			values.Add(hCBlockChannel, 0);
		}
		uiSelectable = ((Component)this).GetComponent<UnityEngine.UI.Selectable>();
		eventTrigger = ((Component)this).GetComponent<EventTrigger>();
	}

	private void Start()
	{
	}

	private void OnDestroy()
	{
		HCBlockChannel[] array = blockers;
		foreach (HCBlockChannel hCBlockChannel in array)
		{
			UIBlockerManager.Instance.UnregisterBlocker(this);
		}
	}

	public HCBlockChannel[] GetChannels()
	{
		return blockers;
	}

	/// <summary>
	/// A channel this blocker does not list is ignored, but the control state is still recomputed.
	/// Example: Block twice and Unblock once leaves the count at 1, so the control stays disabled.
	/// </summary>
	public void Block(HCBlockChannel channel)
	{
		if (values.ContainsKey(channel))
		{
			values[channel]++;
		}
		Actualize();
	}

	/// <summary>
	/// Never goes below zero, so an extra Unblock has no effect.
	/// </summary>
	public void Unblock(HCBlockChannel channel)
	{
		if (values.ContainsKey(channel) && values[channel] > 0)
		{
			values[channel]--;
		}
		Actualize();
	}

	private void Actualize()
	{
		bool enabled = true;
		foreach (KeyValuePair<HCBlockChannel, int> value in values)
		{
			// Only a positive count keeps the control disabled.
			if (value.Value > 0)
			{
				enabled = false;
			}
		}
		// Either component may be missing; only the ones present are toggled.
		if (uiSelectable != null)
		{
			uiSelectable.interactable = enabled;
		}
		if (eventTrigger != null)
		{
			((Behaviour)eventTrigger).enabled = enabled;
		}
	}
}
/// <summary>
/// Lazily created singleton that maps each channel to the blockers registered on it.
/// </summary>
public class UIBlockerManager
{
	private static UIBlockerManager instance;

	private Dictionary<UIBlocker.HCBlockChannel, List<UIBlocker>> blockers;

	public static UIBlockerManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new UIBlockerManager();
			}
			return instance;
		}
	}

	private UIBlockerManager()
	{
		blockers = new Dictionary<UIBlocker.HCBlockChannel, List<UIBlocker>>();
	}

	public void RegisterBlocker(UIBlocker blocker)
	{
		UIBlocker.HCBlockChannel[] channels = blocker.GetChannels();
		UIBlocker.HCBlockChannel[] array = channels;
		foreach (UIBlocker.HCBlockChannel key in array)
		{
			if (!blockers.ContainsKey(key))
			{
				blockers[key] = new List<UIBlocker>();
			}
			if (!blockers[key].Contains(blocker))
			{
				blockers[key].Add(blocker);
			}
		}
	}

	/// <summary>
	/// An unknown channel gets an empty list instead of failing.
	/// </summary>
	public void UnregisterBlocker(UIBlocker blocker)
	{
		UIBlocker.HCBlockChannel[] channels = blocker.GetChannels();
		UIBlocker.HCBlockChannel[] array = channels;
		foreach (UIBlocker.HCBlockChannel key in array)
		{
			if (!blockers.ContainsKey(key))
			{
				blockers[key] = new List<UIBlocker>();
			}
			if (blockers[key].Contains(blocker))
			{
				blockers[key].Remove(blocker);
			}
		}
	}

	/// <summary>
	/// Blocking a channel with no registered blockers does nothing, and a blocker registered later
	/// starts unblocked.
	/// </summary>
	public void Block(UIBlocker.HCBlockChannel channel)
	{
		if (blockers.ContainsKey(channel))
		{
			List<UIBlocker> list = blockers[channel];
			foreach (UIBlocker item in list)
			{
				item.Block(channel);
			}
		}
	}

	public void Unblock(UIBlocker.HCBlockChannel channel)
	{
		if (blockers.ContainsKey(channel))
		{
			List<UIBlocker> list = blockers[channel];
			foreach (UIBlocker item in list)
			{
				item.Unblock(channel);
			}
		}
	}
}
