/*
 * Shows a normal help page as an image with localized text. A scrollbar appears only when the text
 * overflows. Selector pages also get an animated highlight over part of the image. ShowSelector is
 * called from the base Load before the image and text are set. It places the highlight and tweens
 * it from enlarged and transparent to normal size and opaque.
 */
using TextUtils;
using UnityEngine;
using UnityEngine.UI;

public class NormalHelpChapterLayout : HelpChapterLayout
{
    [SerializeField]
    private Image pageImage;

    [SerializeField]
    private TextLocalization pageText;
    
    [SerializeField]
    private Scrollbar scrollbar;
    
    [SerializeField]
    private RectTransform textPanel;
    
    [SerializeField]
    private RectTransform ScrollTextPanel;

    private float textPanelHeight;

    [SerializeField]
    private float selectorMaxScale = 1.5f;
    [SerializeField]
    private float selectorAnimTime = 1.0f;
    private Image selectorImage;
    private Transform selectorPanel;

    public override void Load(HelpChapterDescriptor chapter, int pageID)
    {
        base.Load(chapter,pageID);
        // Pages are cast to HelpPageDescriptor, and HelpImage is non-null only after the chapter's
        // LoadSprites has run.
        pageImage.sprite = (chapter.pages[pageID] as HelpPageDescriptor).HelpImage;
        pageText.TextID = (chapter.pages[pageID] as HelpPageDescriptor).TextID;
    }
    
    private void FixedUpdate()
    {
        if (textPanelHeight != textPanel.rect.height)
        {
            textPanelHeight = textPanel.rect.height;
            if (textPanel.rect.height > ScrollTextPanel.rect.height)
                scrollbar.gameObject.SetActive(true);
            else
            scrollbar.gameObject.SetActive(false);
        }
    }

    public override void ShowSelector(BaseHelpPageDescriptor page)
    {
        // The highlight is the first child of the page image.
        Transform selPanel = pageImage.transform.GetChild(0);
        // The exact type check means that only a SelectorHelpPage with a sprite shows a highlight;
        // every other page hides it.
        if (page.GetType() != typeof(SelectorHelpPage)||(page as SelectorHelpPage).SelectorImage==null)
        {
            if (selPanel != null)
                selPanel.gameObject.SetActive(false);
            return;
        }
        SelectorHelpPage selectorPage = page as SelectorHelpPage;
        if (selPanel!=null)
        {
            // Cancels any running tween on this object, so an earlier animation cannot keep
            // driving the new highlight.
            if (LeanTween.isTweening(gameObject))
                LeanTween.cancel(gameObject);

            selPanel.gameObject.SetActive(true);
            selectorImage = selPanel.GetComponent<Image>();
            selectorImage.sprite = selectorPage.SelectorImage;
            selPanel.localPosition = selectorPage.SelectorRect.position;
            (selPanel as RectTransform).sizeDelta = selectorPage.SelectorRect.size;
            selPanel.localScale = new Vector3(selectorMaxScale, selectorMaxScale, selectorMaxScale);
            Color c = selectorPage.SelectorColor;
            // Alpha starts at 0 and the tween raises it to 1, whatever alpha SelectorColor has.
            c.a = 0;
            selectorImage.color = c;
            selectorPanel = selPanel;
            // Drives OnSelectorValue from 0 to 1 over selectorAnimTime seconds.
            LeanTween.value(gameObject, OnSelectorValue, 0.0f, 1.0f, selectorAnimTime);
        }
    }
    private void OnSelectorValue(float value)
    {
        // Scale falls linearly from selectorMaxScale to 1; with a maximum of 1.5, value 0 gives
        // 1.5, value 0.5 gives 1.25 and value 1 gives 1.
        float s = (selectorMaxScale - 1.0f) * (1.0f - value) + 1.0f;
        selectorPanel.localScale = new Vector3(s, s, s);
        Color c = selectorImage.color;
        c.a = value;
        selectorImage.color = c;
    }
}
