/*
 * Pause menu living on a child of the object it shows and hides. Opening pauses the world and the
 * effects audio, and closing resumes them.
 */
using UnityEngine;

public class HUDPauseMenu : MonoBehaviour
{
	private void Awake()
	{
		GameWorld.GetInstance().Pause(true);
		// Awake ends with the menu hidden and the world unpaused, without locking SDK drawing.
		this.InternalClose(false);
	}

	public void Close()
	{
		this.InternalClose(true);
	}

	private void InternalClose(bool lock_sdk_draw)
	{
		if (lock_sdk_draw)
		{
			HCSDKWrapper.Instance.LockDrawSDK();
		}
		base.gameObject.transform.parent.gameObject.SetActive(false);
		GameWorld.GetInstance().Pause(false);
		AudioController.UnpauseCategory("Effects", 1f);
	}

	/// <summary>
	/// Unlocks SDK drawing while the menu is up, and Close locks it again.
	/// </summary>
	public void Show()
	{
		HCSDKWrapper.Instance.UnlockDrawSDK();
		base.gameObject.transform.parent.gameObject.SetActive(true);
		GameWorld.GetInstance().Pause(true);
		AudioController.PauseCategory("Effects", 1f);
	}
}
