/*
 * Finds the object tagged as persistent and caches the message box and wait screen components from
 * its children with those names. Init must run before the show and hide methods, which use the
 * cached fields directly. Init logs any missing piece and leaves its field null. It deactivates
 * the message box object and leaves the wait screen as it found it.
 */
using System.Collections.Generic;
using UnityEngine;

public class PersistentGUIController
{
	private UIWaitScreen waitScreenGUI;

	private UIMessageBox messageBoxGUI;

	private readonly string persistentGOTag = "PersistentGameObject";

	private readonly string messageBoxGOName = "UIMessageBox";

	private readonly string waitScreenGOName = "UIWaitScreen";

	public void Init()
	{
		DebugExtension.Log("Start init persistent ui controller");
		GameObject gameObject = GameObject.FindGameObjectWithTag(persistentGOTag);
		if (gameObject == null)
		{
			DebugExtension.Log("Persistent GO not found in scene !!!");
			// Returning here leaves both the message box and the wait screen unset.
			return;
		}
		Transform transform = gameObject.transform.FindChild(messageBoxGOName);
		if (transform == null)
		{
			// A missing message box is only logged, and Init goes on to look up the wait screen.
			DebugExtension.Log("MessageBox GO not found in scene !!!");
		}
		else
		{
			messageBoxGUI = transform.GetComponent<UIMessageBox>();
			if (messageBoxGUI == null)
			{
				DebugExtension.Log("Message box gui componenent is missing");
			}
			transform.gameObject.SetActive(false);
		}
		transform = gameObject.transform.FindChild(waitScreenGOName);
		if (transform == null)
		{
			DebugExtension.Log("WaitScreen GO not found in scene !!!");
			return;
		}
		waitScreenGUI = transform.GetComponent<UIWaitScreen>();
		if (waitScreenGUI == null)
		{
			DebugExtension.Log("Wait screen component is missing");
		}
	}

	public void ShowMessageBox(string message, int buttonsSet = UIMessageBox.BtnOk, WeakDelegate<int>._Delegate handler = null, bool shadow = true, Dictionary<string, object> tokens = null)
	{
		DebugExtension.Log("Start Show Message Box");
		// All options are passed through unchanged to UIMessageBox.ShowBox.
		messageBoxGUI.ShowBox(message, buttonsSet, handler, shadow, tokens);
	}

	public void ShowWaitScreen(string message)
	{
		waitScreenGUI.gameObject.SetActive(true);
		// The label is set after activation, so the screen becomes visible first.
		waitScreenGUI.Label = message;
	}

	public void HideWaitScreen()
	{
		waitScreenGUI.gameObject.SetActive(false);
	}
}
