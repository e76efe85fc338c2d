/*
 * Language dialog that creates one button per language reported by the localization manager and
 * marks the current language's button as selected.
 */
using UnityEngine;
using UnityEngine.UI;
using TextUtils;

public class LanguageMenu : UIDialogBase
{
    [SerializeField]
    private RectTransform buttonsPanel;

    [SerializeField]
    private GameObject languageButton;

    [SerializeField]
    private ScrollRect scroll;

	private void Start()
	{
        LocalizationManager lm = Singleton<LocalizationManager, SingletoPolicyCreate>.Instance;
        HCPlayerProfileGameOptions options = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileGameOptions>();
        string currentLanguageID = string.Empty;
        // When the profile has no game options component, the current language is not looked up at
        // all.
        if (options != null)
        {
            currentLanguageID = options.getCurrentLanguage();
            // A null saved language falls back to the localization manager's current language.
            if (currentLanguageID == null)
                currentLanguageID = Singleton<LocalizationManager, SingletoPolicyCreate>.Instance.GetCurrentLanguageID();
        }
        int count = lm.GetLanguagesCount();
        // Button i corresponds to language index i in the manager.
        for (int i = 0; i < count; i++)
        {
            GameObject b = GameObject.Instantiate(languageButton) as GameObject;
            b.transform.SetParent(buttonsPanel);
            b.transform.localPosition = Vector3.zero;
            b.transform.localScale = Vector3.one;
            b.GetComponent<LanguageButton>().Init(this, i);
            if (Singleton<LocalizationManager, SingletoPolicyCreate>.Instance.GetLangugeId(i) == currentLanguageID)
            {
                b.GetComponent<LanguageButton>().Select();
            }
        }
        // Scrolls to the top before the snap helper is initialised for the language buttons.
        scroll.verticalNormalizedPosition = 1;
        scroll.GetComponent<ScrollRectSnap>().Init<LanguageButton>();
	}

    /// <summary>
    /// Called by a language button just before it selects itself.
    /// </summary>
    public void DeselectAllButtons()
    {
        LanguageButton[] buttons = buttonsPanel.GetComponentsInChildren<LanguageButton>();
        foreach (LanguageButton b in buttons)
        {
            b.Deselect();
        }
    }
}
