/*
 * Turns the sibling ScrollRect on only when the target content is larger than this container along
 * the chosen axis. When controlLayoutGroup is set, the sibling LayoutGroup gets the opposite
 * state.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDisableScrollOnContent : MonoBehaviour
{
    public enum ScrollType
    {
        Horizontal,
        Vertical
    }

    [SerializeField]
    private RectTransform target;

    [SerializeField]
    private ScrollType scrollType;

    [SerializeField]
    private bool controlLayoutGroup = false;



    ScrollRect scrollRect;
    
    LayoutGroup layoutGroup;

    void Awake()
    {
        scrollRect = GetComponent<ScrollRect>();
        if (controlLayoutGroup)
        {
            layoutGroup = GetComponent<LayoutGroup>();
        }

        // Calling Update once in Awake gives the correct state before the first frame.
        Update();
    }

    // Update is called once per frame
    void Update()
    {
        bool scroll = false;

        RectTransform scrollContainer = GetComponent<RectTransform>();

        switch (scrollType)
        {
            case ScrollType.Horizontal:
                // The comparison is strict: content exactly as wide as the container does not
                // scroll. Example: 800 against 600 enables scrolling and disables the layout
                // group.
                if (target.rect.width > scrollContainer.rect.width)
                {
                    scroll = true;
                }
                break;

            case ScrollType.Vertical:
                if (target.rect.height > scrollContainer.rect.height)
                {
                    scroll = true;
                }
                break;
        }

        if (scroll != scrollRect.enabled)
        {
            scrollRect.enabled = scroll;
        }

        if (layoutGroup)
        {
            layoutGroup.enabled = !scroll;
        }
    }
}
