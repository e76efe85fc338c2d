/*
 * Tutorial tip overlay made of a child UITutorialDialog and a UITutorialScreenShield. Showing it
 * activates both and reports a tutorial step to analytics, keyed by scene name. Hiding it raises
 * TipClosedDelegate. Text, OK button and alignment calls are passed on to the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class UITutorialTip : MonoBehaviour
{
    public enum HorizontalAlignment
    {
        Left,
        Center,
        Right
    }

    public enum VerticalAlignment
    {
        Top,
        Center,
        Bottom
    }

    private UITutorialDialog dialog;

    private UITutorialScreenShield screenShield;

    private GraphicRaycaster cachedRaycaster;

    private readonly Observer tipClosedDelegate = new Observer();

    public Observer TipClosedDelegate
    {
        get
        {
            return tipClosedDelegate;
        }
    }

    private void Awake()
    {
        dialog = GetComponentInChildren<UITutorialDialog>();
        screenShield = GetComponentInChildren<UITutorialScreenShield>();

        cachedRaycaster = GetComponent<GraphicRaycaster>();
    }

    public void OnOkPressed()
    {
        Show(false);
    }

    public void OnBackPressed(BaseEventData data)
    {
        // The shield is hidden first so the raycast reaches the controls underneath it.
        screenShield.gameObject.SetActive(false);

        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(data as PointerEventData, results);
        foreach (RaycastResult res in results)
        {
            Button button = res.gameObject.GetComponent<Button>();
            if (button != null)
            {
                // EventSystem sorts raycast results, so the topmost Button under the pointer is
                // clicked, and only that one.
                button.onClick.Invoke();
                break;
            }
        }

        Show(false);
    }

    public void EnableBackSheldClicks(bool enable)
    {
        screenShield.GetComponent<EventTrigger>().enabled = enable;
    }

    public void Show(bool show)
    {
        if (show)
        {
            TutorialStepAnalyticsEvent tutorialEvent = AnalyticsManager.Instance.GetEvent<TutorialStepAnalyticsEvent>();
            tutorialEvent.CheckAndActivate(gameObject.scene.name);
        }

        gameObject.SetActive(show);
        
        screenShield.gameObject.SetActive(show);

        // Each Show(false) raises the event, including when the tip is already hidden.
        if (!show)
        {
            tipClosedDelegate.RaiseEvent();
        }
    }

    public bool IsVisible()
    {
        return gameObject.activeSelf;
    }

    public void SetText(string textId)
    {
        dialog.SetText(textId);
    }

    public void EnableOkButton(bool enable)
    {
        // The shield and this object's raycaster follow the OK button, so the tip blocks input
        // only while it waits for that button.
        screenShield.gameObject.SetActive(enable);
        dialog.EnableOkButton(enable);
        cachedRaycaster.enabled = enable;
    }

    public void SetAlignment(HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment, float gorizontalOffset = 0, float verticalOffset = 0)
    {
        dialog.SetAlignment(horizontalAlignment, verticalAlignment, gorizontalOffset, verticalOffset);
    }
}
