/*
 * Auto-scrolls the about text from top to bottom after a delay, using a LeanTween value tween
 * bound to this game object. A pointer press cancels that tween, and closing goes through the
 * dialog base.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AboutMenu : UIDialogBase, IPointerDownHandler
{
    [SerializeField]
    private ScrollRect scrollRect;

    [SerializeField]
    private RectTransform text;

    [SerializeField] private float startDelay = 15;

    [SerializeField] private float scrollSpeed = 10;

    private void Init()
    {
        // The duration in seconds is content height divided by speed. For example, 400 units at 10
        // per second gives a 40-second scroll.
        var time = text.rect.height/scrollSpeed;
        scrollRect.verticalNormalizedPosition = 1;
        LeanTween.value(gameObject, onScrollMove, 1, 0, time).setDelay(startDelay);
    }

    void Start()
    {
        Init();
    }

    private void onScrollMove(float value)
    {
        scrollRect.verticalNormalizedPosition = value;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // The scroll stays wherever it was stopped, and nothing here restarts the tween.
        LeanTween.cancel(gameObject);
    }

    public void OnClose()
    {
        CloseWindow();
    }
}
