/*
 * A Facebook login/logout toggle. Its label comes from localization according to the current login
 * state and is refreshed in Start and on every network-status notification. The subscription is
 * made in Awake and dropped in OnDestroy. OnClick deactivates the network when logged in and
 * activates it otherwise. It does not touch the label itself, which follows the next status
 * notification.
 */
using System;
using TextUtils;
using UnityEngine;
using UnityEngine.UI;

public class UILoginButton : MonoBehaviour
{
	private static readonly string loginTextId = "ID_MAIN_SCREEN_LOGIN_BTN";
	private static readonly string logoutTextId = "ID_MAIN_SCREEN_LOGOUT_BTN";
	[SerializeField]
	UnityEngine.UI.Text loginStateText;

	void Awake()
	{
		SocialNetworksManager.Instance.NetworksStatusChangedObserver.Subscribe (OnNetworkStatusChanged);
	}

	private void OnDestroy()
	{
		// The bool cast uses Unity's object test, so unsubscribing is skipped once the manager is
		// gone during teardown.
		if ((bool)SocialNetworksManager.Instance){
			SocialNetworksManager.Instance.NetworksStatusChangedObserver.UnSubscribe (OnNetworkStatusChanged);
		}
	}

	void Start()
	{
		UpdateButtonText ();
	}

	void OnNetworkStatusChanged ()
	{
		DebugExtension.Log ("UILoginButton: OnNetworkStatusChanged 1");
		UpdateButtonText ();
	}
	
	public void OnClick()
	{
		DebugExtension.Log ("UILoginButton: OnClick 1");

		if (SocialNetworksManager.Instance.IsLoggedIn (SocialNetwork.Type.FACEBOOK))
		{
			DebugExtension.Log ("UILoginButton: OnClick 2");
			SocialNetworksManager.Instance.DeactivateNetwork (SocialNetwork.Type.FACEBOOK);
		}
		else
		{
			DebugExtension.Log ("UILoginButton: OnClick 3");
			SocialNetworksManager.Instance.ActivateNetwork (SocialNetwork.Type.FACEBOOK);
		}
	}

	private void UpdateButtonText()
	{
		if (SocialNetworksManager.Instance.IsLoggedIn(SocialNetwork.Type.FACEBOOK))
		{
			loginStateText.text = Singleton<LocalizationManager, SingletoPolicyCreate>.Instance.GetString(logoutTextId).stringValue;
		}
		else
		{
			loginStateText.text = Singleton<LocalizationManager, SingletoPolicyCreate>.Instance.GetString(loginTextId).stringValue;
		}
	}
}
