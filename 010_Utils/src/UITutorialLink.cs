/*
 * Marks a UI element that tutorial code can find by object name through UITutorialLinkRegister. It
 * exposes toggles for visibility, interaction, dragging and a highlight object, plus an observer
 * raised by OnAction. Registration lasts from Awake to OnDestroy.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UITutorialLink : MonoBehaviour
{
    [SerializeField]
    private GameObject objectWithHighlight;

    private readonly Observer actionObserver = new Observer();

    public Observer ActionObserver
    {
        get
        {
            return actionObserver;
        }
    }

    private void Awake()
    {
        // An object that never becomes active never runs Awake, so it cannot be found through the
        // register.
        UITutorialLinkRegister.Instance.RegisterLink(this);
    }

    private void OnDestroy()
    {
        UITutorialLinkRegister.Instance.UnregisterLink(this);
    }

    public bool IsShown()
    {
        return gameObject.activeSelf;
    }

    public void Show(bool show)
    {
        gameObject.SetActive(show);
    }

    public bool IsEnabled()
    {
        // The link counts as enabled if either its Selectable is interactable or its EventTrigger
        // is enabled; with neither component present, it reports false.
        bool result = false;

        Selectable uiSelectable = GetComponent<Selectable>();
        if (uiSelectable != null)
        {
            result = uiSelectable.interactable;
        }

        EventTrigger eventTrigger = GetComponent<EventTrigger>();
        if (eventTrigger != null)
        {
            result = result || eventTrigger.enabled;
        }

        return result;
    }

    public void Enable(bool enable)
    {
        // A UIBlocker takes priority: blocking goes through its tutorial channel only, and the
        // Selectable and EventTrigger are left unchanged.
        UIBlocker blocker =  GetComponent<UIBlocker>();
        if (blocker != null)
        {
            if (enable)
            {
                blocker.Unblock(UIBlocker.HCBlockChannel.tutorial);
            }
            else
            {
                blocker.Block(UIBlocker.HCBlockChannel.tutorial);
            }
        }
        else
        {
            Selectable uiSelectable = GetComponent<Selectable>();
            if (uiSelectable != null)
            {
                uiSelectable.interactable = enable;
            }

            EventTrigger eventTrigger = GetComponent<EventTrigger>();
            if (eventTrigger != null)
            {
                eventTrigger.enabled = enable;
            }
        }
    }

    public bool IsDragEnabled()
    {
        bool result = false;
        DragMe dragMe = GetComponent<DragMe>();
       
        if (dragMe != null)
        {
            result = dragMe.enabled;
        }

        return result;
    }

    public void EnableDrag(bool enable)
    {
        DragMe dragMe = GetComponent<DragMe>();

        if (dragMe != null)
        {
            dragMe.enabled = enable;
        }
    }

    public bool IsHighlighted()
    {
        bool result = false;
        if (objectWithHighlight != null)
        {
            result = objectWithHighlight.activeSelf;
        }

        return result;
    }

    public void Highlight(bool highlight)
    {
        if (objectWithHighlight != null)
        {
            objectWithHighlight.SetActive(highlight);
        }
    }

    public void OnAction()
    {
        // Subscribers of ActionObserver are notified each time OnAction is called.
        actionObserver.RaiseEvent();
    }
}
