/*
 * Help dialog that instantiates the help content prefab, creates one chapter button per chapter
 * and drives page display. LoadChapter does two jobs. It switches chapters by releasing the old
 * chapter's sprites, loading the new one's and activating the layout that matches the chapter
 * type. It also redraws the current page in whichever layout is active. NextPage and PrevPage move
 * the shared page index and then redraw through LoadChapter.
 */
using UnityEngine;

public class HelpMenu : UIDialogBase
{
    [SerializeField]
    private HelpDescriptor helpDescriptorPrefab;
    [SerializeField]
    private HelpChapterButton chapterButtonPrefab;
    [SerializeField]
    private RectTransform chapterButtonsPanel;
    [SerializeField]
    private HelpChapterLayout NormalPagePanel;
    [SerializeField]
    private HelpChapterLayout GalleryPagePanel;

    private HelpDescriptor helpDescriptor;
    private int currentPageID;

    private float textPanelHeight;

    /// <summary>
    /// -1 means no chapter is loaded yet, so the first LoadChapter always takes the switch path and
    /// skips unloading.
    /// </summary>
    private int currentChapterID = -1; 

	private void Awake()
	{
        // The descriptor's Awake fills its chapter list during Instantiate, so the list is ready
        // for the loop below.
        GameObject descriptorObject = GameObject.Instantiate(helpDescriptorPrefab.gameObject) as GameObject;
        helpDescriptor = descriptorObject.GetComponent<HelpDescriptor>();
        // Each button's ID equals its chapter's index in helpDescriptor.chapters, which
        // LoadChapter indexes directly.
        int ID = 0;
        foreach(HelpChapterDescriptor chapter in helpDescriptor.chapters)
        {
            GameObject chapterButton = GameObject.Instantiate(chapterButtonPrefab.gameObject) as GameObject;
            chapterButton.transform.SetParent(chapterButtonsPanel);
            chapterButton.transform.localScale = Vector3.one;
            chapterButton.transform.localPosition = Vector3.zero;
            (chapterButton.transform as RectTransform).sizeDelta = Vector2.zero;
            chapterButton.GetComponent<HelpChapterButton>().SetButton(this, chapter, ID);
            ID++;
        }

        // Opens the first chapter and highlights the first chapter button found under the panel.
        LoadChapter(0, chapterButtonsPanel.GetComponentInChildren<HelpChapterButton>());

    }

    public void LoadChapter(int chapterID, HelpChapterButton button = null)
    {
        HelpChapterDescriptor curChapterDesc = null;
        // For the same chapter the reset is skipped and only currentPageID is redrawn, which is
        // how page navigation reuses this method.
        if(chapterID != currentChapterID)
        {
            if(currentChapterID>=0)
                helpDescriptor.chapters[currentChapterID].UnloadSprites();


            currentChapterID = chapterID;
            currentPageID = 0;
            curChapterDesc = helpDescriptor.chapters[currentChapterID];
            // Both layouts are hidden first, so a chapter type that matches neither case leaves
            // none active.
            NormalPagePanel.gameObject.SetActive(false);
            GalleryPagePanel.gameObject.SetActive(false);
            // Matching is by exact type name, so a subclass of either chapter type matches neither
            // case.
            switch (curChapterDesc.GetType().ToString())
            {
                case "GalleryHelpChapter":
                    GalleryPagePanel.gameObject.SetActive(true);
                    break;
                case "NormalHelpChapter":
                    NormalPagePanel.gameObject.SetActive(true);
                    break;
            }
                // Finds the layout that was just activated, because GetComponentInChildren skips
                // inactive objects by default.
                GetComponentInChildren<HelpChapterLayout>().UpdateButtonsStates(0, helpDescriptor.chapters[currentChapterID].pages.Count);
            // Deselects every chapter button; the clicked one is selected again at the end.
            UpdateButtonsStates();

            helpDescriptor.chapters[currentChapterID].LoadSprites();
        }

        curChapterDesc = helpDescriptor.chapters[currentChapterID];
        GetComponentInChildren<HelpChapterLayout>().Load(curChapterDesc, currentPageID);
        if (button != null)
            button.Select();
    }

    /// <summary>
    /// The index is advanced first, the layout updates its buttons, and the page is redrawn only
    /// while the index is still in range.
    /// </summary>
    public void NextPage()
    {
        currentPageID++;
        GetComponentInChildren<HelpChapterLayout>().NextPage(currentPageID, helpDescriptor.chapters[currentChapterID].pages.Count);
        if (currentPageID < helpDescriptor.chapters[currentChapterID].pages.Count)
            LoadChapter(currentChapterID);
    }

    public void PrevPage()
    {
        currentPageID--;
        GetComponentInChildren<HelpChapterLayout>().PrevPage(currentPageID, helpDescriptor.chapters[currentChapterID].pages.Count);
        if (currentPageID >= 0)
            LoadChapter(currentChapterID);
    }


    private void UpdateButtonsStates()
    {
        HelpChapterButton[] buttons = chapterButtonsPanel.GetComponentsInChildren<HelpChapterButton>();
        foreach (HelpChapterButton b in buttons)
        {
            b.Deselect();
        }

    }
}
