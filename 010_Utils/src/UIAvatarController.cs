/*
 * Shows the Facebook avatar. Start hides the image, subscribes to status and user-info
 * notifications from SocialNetworksManager, and runs the status check once. When the state flips
 * to logged in, the image is shown and user info is requested. The reply sets url and starts
 * LoadFromWeb, which downloads the picture into netImage. OnDestroy removes both subscriptions.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UIAvatarController : MonoBehaviour
{
	[SerializeField]
	private Image		netImage;
	string		url;

	bool		onLineMode;

	void Start()
	{
		// Starting offline, matching the hidden image, means the first check shows the image and
		// requests info only if already logged in.
		onLineMode = false;
		netImage.gameObject.SetActive (false);

		SocialNetworksManager.Instance.NetworksStatusChangedObserver.Subscribe (OnNetworkStatusChanged);
		SocialNetworksManager.Instance.UserInfoObserver.Subscribe (ReceiveUserData);

		OnNetworkStatusChanged ();
	}

	private void OnDestroy(){
		if (SocialNetworksManager.Instance) {
			SocialNetworksManager.Instance.NetworksStatusChangedObserver.UnSubscribe (OnNetworkStatusChanged);
			SocialNetworksManager.Instance.UserInfoObserver.UnSubscribe (ReceiveUserData);
		}
	}

	void ReceiveUserData(SocialNetwork.Type networkType, List<SocialNetwork.SocialNetworkUserInfo> info)
	{
		// Only the first entry of a Facebook reply is used; other networks and empty lists are
		// ignored.
		if (networkType == SocialNetwork.Type.FACEBOOK && info.Count > 0) {
			url = info [0].avatarUrl;
			StartCoroutine (LoadFromWeb ());
		}
	}

	private void OnNetworkStatusChanged()
	{
		bool onLine = SocialNetworksManager.Instance.IsLoggedIn (SocialNetwork.Type.FACEBOOK);
		
		if (onLine != onLineMode) {
				netImage.gameObject.SetActive (onLine);
				onLineMode = onLine;

			if (onLineMode) {
				SocialNetworksManager.Instance.GetUserInfo(SocialNetwork.Type.FACEBOOK);
			}
		}
	}

	IEnumerator LoadFromWeb()
	{
		WWW www = new WWW(url);
		
		yield return www;
		
		// This is a small placeholder texture; LoadImageIntoTexture replaces its size and contents
		// with the downloaded image.
		Texture2D texture = new Texture2D(4, 4);
		www.LoadImageIntoTexture(texture);
		www.Dispose();
		www = null;

		Rect rect = new Rect(0.0f,0.0f, texture.width, texture.height);

		Texture2D tex;
       	// The pixels are copied into a new texture without mipmaps. The sprite's pivot of
       	// Vector2.zero is its bottom-left corner.
       	tex = new Texture2D(texture.width, texture.height, texture.format, false);
		tex.SetPixels32(texture.GetPixels32());
        tex.Apply();

		netImage.sprite = Sprite.Create(tex, rect,  Vector2.zero);
		netImage.SetAllDirty();

		yield return null;
	}
}
