/*
 * Base layout for a help chapter's page view. It shows the page number and count and sets the
 * previous and next buttons. Subclasses show the parts that depend on the page.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpChapterLayout : MonoBehaviour
{
    [SerializeField]
    private Text curPageText;

    [SerializeField]
    private Text PageCountText;

    [SerializeField]
    private Button prevPageButton;

    [SerializeField]
    private Button nextPageButton;

    /// <summary>
    /// Shows pageID as one-based; for example, page index 2 of 5 reads 3 and 5.
    /// </summary>
    public virtual void Load(HelpChapterDescriptor chapter, int pageID)
    {
        curPageText.text = (pageID + 1).ToString();
        PageCountText.text = chapter.pages.Count.ToString();
        ShowSelector(chapter.pages[pageID]);
    }

    /// <summary>
    /// With a single page both buttons end up disabled, since index 0 is both the first and the
    /// last.
    /// </summary>
    public void UpdateButtonsStates(int currentPageID, int pagesCount)
    {
        nextPageButton.interactable = true;
        prevPageButton.interactable = true;
        if (currentPageID == 0)
            prevPageButton.interactable = false;
        if (currentPageID == pagesCount-1)
            nextPageButton.interactable = false;
    }

    public virtual void ShowSelector(BaseHelpPageDescriptor page)
    {
    }

    /// <summary>
    /// Called after the index has been advanced; reaching the last index disables Next, and
    /// Previous is re-enabled.
    /// </summary>
    public void NextPage(int currentPageID, int pagesCount)
    {
        if (currentPageID == pagesCount - 1)
        {
            nextPageButton.interactable = false;
        }
        if (currentPageID < pagesCount)
        {
            prevPageButton.interactable = true;
        }

    }
    /// <summary>
    /// Mirror of NextPage, called after the index has been decremented.
    /// </summary>
    public void PrevPage(int currentPageID, int pagesCount)
    {
        if (currentPageID == 0)
        {
            prevPageButton.interactable = false;
        }
        if (currentPageID >= 0)
        {
            nextPageButton.interactable = true;
        }
    }
}
