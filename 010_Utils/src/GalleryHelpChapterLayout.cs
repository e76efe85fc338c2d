/*
 * Shows a gallery help page as a scrolling list of sub-page entries. The entries are rebuilt each
 * time a gallery page loads, and the view scrolls back to the top. The scrollbar is shown only
 * when the content is taller than its viewport.
 */
using UnityEngine;
using UnityEngine.UI;

public class GalleryHelpChapterLayout : HelpChapterLayout
{
    [SerializeField]
    private UISubPage subPagePrefab;

    [SerializeField]
    private RectTransform subPagesPanel;

    [SerializeField]
    private Scrollbar scrollbar;

    [SerializeField]
    private RectTransform outerPanel;

    [SerializeField]
    private RectTransform innerPanel;

    private float innerPanelHeight;

    public override void Load(HelpChapterDescriptor chapter, int pageID)
    {
        base.Load(chapter, pageID);
        // Pages of any other type get only the base page counter update.
        if(chapter.pages[pageID].GetType()!=typeof(GalleryHelpPageDescriptor))
            return;

        // Entries from the previous load are destroyed so that repeated loads don't stack entries.
        UISubPage[] sp = GetComponentsInChildren<UISubPage>();
        foreach (UISubPage subP in sp)
        {
            Destroy(subP.gameObject);
        }

        GalleryHelpPageDescriptor gallery = chapter.pages[pageID] as GalleryHelpPageDescriptor;
        foreach(BaseSubPageDescriptor subPage in gallery.subPages)
        {
            // Each entry is parented to the panel and then given unit scale, zero position and
            // zero size delta.
            GameObject obj = Instantiate(subPagePrefab.gameObject) as GameObject;
            obj.transform.SetParent(subPagesPanel);
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            (obj.transform as RectTransform).sizeDelta = Vector2.zero;
            (obj.GetComponent<UISubPage>()).Load(subPage);
        }
        (outerPanel.GetComponent<ScrollRect>()).verticalNormalizedPosition = 1.0f;

    }

    /// <summary>
    /// Polls every physics step but toggles the scrollbar only when the content height differs from
    /// the cached value.
    /// </summary>
    private void FixedUpdate()
    {
        if (innerPanelHeight != innerPanel.rect.height)
        {
            innerPanelHeight = innerPanel.rect.height;
            // Example: content 900 high in a 600 viewport shows the scrollbar; content 500 high
            // hides it.
            if (innerPanel.rect.height > outerPanel.rect.height)
                scrollbar.gameObject.SetActive(true);
            else
                scrollbar.gameObject.SetActive(false);
        }
    }
}
