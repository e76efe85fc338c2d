/*
 * Button for one available language. Its label text ID is built from the language ID. A click sets
 * that language and makes this the only selected button.
 */
using UnityEngine;
using UnityEngine.UI;
using TextUtils;

public class LanguageButton : MonoBehaviour 
{
    private static readonly string language = "ID_LANGUAGE";
    private string langID;
    
    [SerializeField]
    private TextLocalization text;

    [SerializeField]
    private Image img;

    [SerializeField]
    private Button b;

    private LanguageMenu menu;
    public void Init(LanguageMenu m, int ID)
    {
        langID = LocalizationManager.Instance.GetLangugeId(ID);
        // For example, a language ID of en gives the text ID ID_LANGUAGE_EN.
        text.TextID = language+"_"+langID.ToUpper();
        menu = m;
    }

    public void OnClick()
    {
        LocalizationManager.Instance.SetLanguage(langID);
        // All buttons are deselected first, so selecting this one afterwards leaves only it
        // selected.
        menu.DeselectAllButtons();
        Select();
    }

    public void Deselect()
    {
        b.interactable = true;
        img.color = Color.white;
    }

    public void Select()
    {
        b.interactable = false;
        img.color = Color.yellow;
    }
}
