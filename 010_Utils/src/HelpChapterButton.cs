/*
 * Button for one help chapter: it shows the chapter's title text, reports clicks to the help menu
 * by chapter index, and turns yellow and non-interactable while selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpChapterButton : MonoBehaviour 
{
    [SerializeField]
    private TextUtils.TextLocalization text;
    private int chapterID;
    private HelpMenu controller;

    private Image img;
    private Button b;
    private void Awake()
    {
        img = GetComponent<Image>();
        b = GetComponent<Button>();
    }

    /// <summary>
    /// Must run before Click can work; here the parameter b is the chapter and shadows the Button
    /// field of the same name.
    /// </summary>
    public void SetButton(HelpMenu c, HelpChapterDescriptor b, int ID)
    {
        controller = c;
        text.TextID = b.ChapterTileID;
        chapterID = ID;
    }

    public void Click()
    {
        controller.LoadChapter(chapterID, this);
    }

    public void Select()
    {
        img.color = Color.yellow;
        b.interactable = false;
    }

    public void Deselect()
    {
        img.color = Color.white;
        b.interactable = true;
    }
}
