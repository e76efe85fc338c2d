/*
 * Exit confirmation opened by Escape or X. A press while the dialog is hidden and idle plays the
 * show animation, and a press while it is fully shown hides it. isVisible changes only in
 * OnShowComplete and OnHideComplete, so presses during either animation do nothing. Confirming
 * requests an advert from AdsManager. The app quits when that request fails, or after the advert
 * is shown, whatever the show result. While the dialog is up, every child Graphic is marked dirty
 * each frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIExitDialog : SingletonMonoBehaviour<UIExitDialog>
{
	[SerializeField]
	private GameObject backObject;

	[SerializeField]
	private GameObject dialogObject;

	[SerializeField]
	private Button okButton;

	private Animation animation;

	private bool adWasLoaded;

	/// <summary>
	/// This is collected once in Start, so Graphics added under this object later are not
	/// refreshed.
	/// </summary>
	private Graphic[] gfxREdresh;

	private bool isVisible;

	private bool needRefresh;

	private void Start()
	{
		this.isVisible = false;
		this.needRefresh = false;
		this.gfxREdresh = base.gameObject.GetComponentsInChildren<Graphic>();
		this.PrepareToStart();
	}

	private void PrepareToStart()
	{
		this.backObject.SetActive(false);
		this.dialogObject.SetActive(false);
		this.animation = base.GetComponent<Animation>();
	}

	private void Update()
	{
		if (!this.isVisible && (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.X)))
		{
			if (!this.animation.isPlaying)
			{
				this.Show();
			}
		}
		else if (this.isVisible && (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.X)))
		{
			this.OnCloseButton();
		}
		if (this.needRefresh)
		{
			Graphic[] array = this.gfxREdresh;
			for (int i = 0; i < array.Length; i++)
			{
				Graphic graphic = array[i];
				graphic.SetAllDirty();
			}
		}
	}

	private void Show()
	{
		// Set before activation so the next Update starts the per-frame redraw.
		this.needRefresh = true;
		this.backObject.SetActive(true);
		this.dialogObject.SetActive(true);
		this.animation.PlayQueued("UIExitDialogShow", QueueMode.PlayNow, PlayMode.StopAll);
		this.okButton.interactable = true;
	}

	private void Hide()
	{
		this.animation.Play("UIExitDialogHide", PlayMode.StopAll);
	}

	private void OnShowComplete()
	{
		this.isVisible = true;
	}

	private void OnHideComplete()
	{
		this.isVisible = false;
		this.backObject.SetActive(false);
		this.dialogObject.SetActive(false);
		this.needRefresh = false;
	}

	public void OnCloseButton()
	{
		if (this.isVisible && !this.animation.isPlaying)
		{
			this.Hide();
		}
	}

	public void OnOkButton()
	{
		// Disabled so repeated taps cannot start a second ad request while one is pending.
		this.okButton.interactable = false;
		if (!SingletonMonoBehaviour<AdsManager>.Instance.RequestAd(new Action<bool>(this.onAdRequestEnd)))
		{
			Application.Quit();
		}
	}

	private void onAdRequestEnd(bool result)
	{
		if (result)
		{
			SingletonMonoBehaviour<AdsManager>.Instance.ShowAd(new Action<bool>(this.OnAdShowed));
		}
		else
		{
			Application.Quit();
		}
		DebugExtension.Log("UIExitDialog : OnRequestAd : " + result);
	}

	public void OnAdShowed(bool result)
	{
		DebugExtension.Log("UIExitDialog : OnAdShowed : " + result);
		Application.Quit();
	}
}
