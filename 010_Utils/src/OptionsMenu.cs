/*
 * Syncs the music and sounds sliders with volumes saved in the player profile, and pushes every
 * slider or icon change to AudioController categories and back into the profile. Awake hides the
 * sub-dialogs and builds the help panel from its prefab. It then closes the menu, so the menu
 * starts hidden until the ShowOptionsMenu event calls Show. Volume changes stay in the profile
 * component until Close calls HCPlayerProfile.Instance.Store.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsMenu : UIDialogBase
{
	[SerializeField]
	private Slider musicSlider;

	[SerializeField]
	private Slider soundsSlider;

	[SerializeField]
	private Image soundsIcon;

	[SerializeField]
	private Image musicIcon;

	[SerializeField]
	private Sprite musicOnSprite;

	[SerializeField]
	private Sprite musicOffSprite;

	[SerializeField]
	private Sprite soundsOnSprite;

	[SerializeField]
	private Sprite soundsOffSprite;

	[SerializeField]
	private AboutMenu about;

	[SerializeField]
	private LanguageMenu language;

	[SerializeField]
	private QualityMenu quality;

	[SerializeField]
	private RectTransform darkScreen;

	[SerializeField]
	private bool enableHelp;

	[SerializeField]
	private bool enableQuality;

	[SerializeField]
	private HelpMenu helpPrefab;

	/// <summary>
	/// This is the instance that Awake creates from helpPrefab, not the prefab itself; OnHelp only
	/// activates it.
	/// </summary>
	private HelpMenu help;

	/// <summary>
	/// Awake reads this, and every slider and icon handler writes to it.
	/// </summary>
	private HCPlayerProfileGameOptions profile;

	private void Awake()
	{
		profile = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileGameOptions>();
		musicSlider.value = profile.getMusicVolume();
		soundsSlider.value = profile.getSoundsVolume();
		darkScreen.gameObject.SetActive(false);
		about.gameObject.SetActive(false);
		language.gameObject.SetActive(false);
		quality.gameObject.SetActive(false);
		EventManager.Subsribe(GlobalEvents.ShowOptionsMenu, Show);
		// SetParent keeps the world transform by default, so scale, position and size are reset
		// afterwards. SetAsLastSibling makes the help panel draw above the other children of this
		// dialog.
		GameObject gameObject = Object.Instantiate(helpPrefab.gameObject);
		gameObject.transform.SetParent(base.transform);
		gameObject.transform.SetAsLastSibling();
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = Vector3.zero;
		(gameObject.transform as RectTransform).sizeDelta = Vector2.zero;
		help = gameObject.GetComponent<HelpMenu>();
		// Closing at the end of Awake hides the menu and also stores the profile.
		Close();
	}

	private void OnDestroy()
	{
		EventManager.Unsubsribe(GlobalEvents.ShowOptionsMenu, Show);
	}

	private void Show(object param)
	{
		base.gameObject.SetActive(true);
		darkScreen.gameObject.SetActive(true);
	}

	public void OnMusicSliderMoved()
	{
		AudioController.SetCategoryVolume("Music", musicSlider.value);
		profile.setMusicVolume(musicSlider.value);
		// Only exactly 0 shows the off sprite; any nonzero value, e.g. 0.01, shows the on sprite.
		if (musicSlider.value == 0f)
		{
			musicIcon.sprite = musicOffSprite;
		}
		else
		{
			musicIcon.sprite = musicOnSprite;
		}
	}

	public void OnSoundsSliderMoved()
	{
		// The sounds slider drives both Effects and GUI. Effects is set only when GetCategory
		// finds it, while GUI is always set.
		if (AudioController.GetCategory("Effects") != null)
		{
			AudioController.SetCategoryVolume("Effects", soundsSlider.value);
		}
		AudioController.SetCategoryVolume("GUI", soundsSlider.value);
		profile.setSoundsVolume(soundsSlider.value);
		if (soundsSlider.value == 0f)
		{
			soundsIcon.sprite = soundsOffSprite;
		}
		else
		{
			soundsIcon.sprite = soundsOnSprite;
		}
	}

	public void Close()
	{
		CloseWindow();
		darkScreen.gameObject.SetActive(false);
		HCPlayerProfile.Instance.Store();
	}

	public void OnHelp()
	{
		if (enableHelp)
		{
			help.gameObject.SetActive(true);
		}
		else
		{
			// With the flag off, a "coming soon" box opens instead, with button set 1 and no
			// result handler.
			GlobalControllers.Instance.PersistentGUIController.ShowMessageBox("ID_COMING_SOON", 1, null);
		}
	}

	public void OnAbout()
	{
		about.gameObject.SetActive(true);
	}

	public void OnQuality()
	{
		if (enableQuality)
		{
			quality.gameObject.SetActive(true);
		}
		else
		{
			GlobalControllers.Instance.PersistentGUIController.ShowMessageBox("ID_COMING_SOON", 1, null);
		}
	}

	public void onLanguage()
	{
		language.gameObject.SetActive(true);
	}

	public void OnSoundsIcon()
	{
		// The toggle reads the GUI category volume, not the slider. At 0 it restores full volume
		// 1; any other level, e.g. 0.4, mutes to 0, so the earlier level is not kept.
		if (AudioController.GetCategoryVolume("GUI") == 0f)
		{
			soundsIcon.sprite = soundsOnSprite;
			if (AudioController.GetCategory("Effects") != null)
			{
				AudioController.SetCategoryVolume("Effects", 1f);
			}
			AudioController.SetCategoryVolume("GUI", 1f);
			profile.setSoundsVolume(1f);
			soundsSlider.value = 1f;
		}
		else
		{
			soundsIcon.sprite = soundsOffSprite;
			if (AudioController.GetCategory("Effects") != null)
			{
				AudioController.SetCategoryVolume("Effects", 0f);
			}
			AudioController.SetCategoryVolume("GUI", 0f);
			profile.setSoundsVolume(0f);
			soundsSlider.value = 0f;
		}
	}

	public void OnMusicIcon()
	{
		// Same toggle for music, keyed on the Music category volume: 0 goes to 1, anything else
		// goes to 0.
		if (AudioController.GetCategoryVolume("Music") == 0f)
		{
			musicIcon.sprite = musicOnSprite;
			AudioController.SetCategoryVolume("Music", 1f);
			profile.setMusicVolume(1f);
			musicSlider.value = 1f;
		}
		else
		{
			musicIcon.sprite = musicOffSprite;
			AudioController.SetCategoryVolume("Music", 0f);
			profile.setMusicVolume(0f);
			musicSlider.value = 0f;
		}
	}
}
