/*
 * Event filter that grants only when the main social network is connected and the player profile
 * is loaded from network storage.
 */
using UnityEngine;

public class UIEventConnectionFilter : UIEventFilter 
{
	/// <summary>
	/// True while a denied check waits for login or loading; it keeps the dialog or load from
	/// repeating.
	/// </summary>
	bool waitData;

	void Awake()
	{
		waitData = false;
		SocialNetworksManager.Instance.NetworksStatusChangedObserver.Subscribe(OnLogin);
		HCPlayerProfile.Instance.SaveDataChangedObserver.Subscribe(SaveDataChanged);
	}

	void OnDestroy()
	{
		if (SocialNetworksManager.Instance)
		{
			SocialNetworksManager.Instance.NetworksStatusChangedObserver.UnSubscribe(OnLogin);
		}
		if (HCPlayerProfile.Instance)
		{
			HCPlayerProfile.Instance.SaveDataChangedObserver.UnSubscribe(SaveDataChanged);
		}
	}

	/// <summary>
	/// A login on the main network starts loading from network storage; any other status ends the
	/// wait.
	/// </summary>
	void OnLogin()
	{
		if (SocialNetworksManager.Instance.CheckMainNetwork())
		{
			HCPlayerProfile.Instance.LoadFromNetStore();
		}
		else
		{
			waitData = false;
		}
	}

	void SaveDataChanged()
	{
		if (waitData)
		{
			waitData = false;
			// Once waiting data arrives and the profile counts as network-loaded, the MainScreen
			// level is loaded.
			if (HCPlayerProfile.Instance.IsNetworkLoaded)
				GlobalControllers.Instance.LevelLoadController.LoadLevel("MainScreen", string.Empty, string.Empty);
		}
	}

	public override bool CheckGranted()
	{
		bool grant = false;

		if (SocialNetworksManager.Instance != null)
		{
			grant = SocialNetworksManager.Instance.CheckMainNetwork() && HCPlayerProfile.Instance.IsNetworkLoaded;
		}

		if (!grant && !waitData)
		{
			waitData = true;

			// Shows the connection dialog if the main network is missing, or starts loading if
			// only the data is missing.
			if (!SocialNetworksManager.Instance.CheckMainNetwork())
				SingletonMonoBehaviour<NetDialogController>.Instance.ShowNetworkConnectionDialog();
			else if (!HCPlayerProfile.Instance.IsNetworkLoaded)
				HCPlayerProfile.Instance.LoadFromNetStore();
		}
		return grant;
	}
}
