/*
 * Describes one help chapter: a localized title ID and the page components found under it in
 * Awake, with calls that load or release the sprites of all its pages together.
 */
using UnityEngine;
using System.Collections.Generic;

public class HelpChapterDescriptor : MonoBehaviour
{
    [SerializeField]
    private string chapterTitleID;

    public string ChapterTileID { get { return chapterTitleID; } }

    [HideInInspector]
    public List<BaseHelpPageDescriptor> pages;
    private void Awake()
    {
        pages = new List<BaseHelpPageDescriptor>();
        GetComponentsInChildren<BaseHelpPageDescriptor>(pages);
    }

    public void LoadSprites()
    {
        foreach (BaseHelpPageDescriptor page in pages)
        {
            page.LoadSprite();
        }
    }

    public void UnloadSprites()
    {
        foreach (BaseHelpPageDescriptor page in pages)
        {
            page.UnloadSprite();
        }
    }
}


/// <summary>
/// Marker type; HelpMenu shows the normal page layout for chapters of exactly this type.
/// </summary>
public class NormalHelpChapter : HelpChapterDescriptor
{

}
