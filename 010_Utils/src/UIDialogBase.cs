/*
 * Common base for dialog windows. It turns Unity's lifecycle into virtual hooks and makes sure
 * every hide matches a prior show. A window opens when its object is activated, either directly or
 * through an optional tracked global event. Each show tells the parent UIPopupWindowGroup, can
 * broadcast that background elements should hide, calls OnShow, and can slide a target in with
 * LeanTween. CloseWindow either deactivates at once or shrinks the target first. The deactivation
 * then calls OnHide, restores the background elements and notifies the group, but only after a
 * matching show.
 */
using UnityEngine;
using System;
using UnityExtensions;
using UI;

// This class is a common base class to use in the most of dialog window scripts
public class UIDialogBase : MonoBehaviour 
{
    // Display action effect to be shown on the target object when dialog is shown
    public enum EffectTargetType
    {
        NoTarge,
        Self,
        Object
    }

    // true - hide the window in Start
    [SerializeField] bool m_hideOnStart = true; 

    // target object which is affected by the action, it CANNOT be the window object itself
    [SerializeField] RectTransform m_effectTargetObect = null;
    // type of the action affected on the target object
    [SerializeField] EffectTargetType m_effectTargetType = EffectTargetType.NoTarge;

    /// <summary>
    /// Durations, in seconds, of the slide-in and shrink-out tweens.
    /// </summary>
    [SerializeField] float m_showAnimationTime = 0.5f;
    [SerializeField] float m_hideAnimationTime = 0.25f;
    /// <summary>
    /// Any value other than None opens the window, or toggles it when m_showEventAsToggle is set.
    /// The subscription lasts from Awake to OnDestroy, so the event still reaches the window after
    /// it has been hidden.
    /// </summary>
    [SerializeField]
    GlobalEvents m_showEventToTrack;
    [SerializeField]
    bool m_showEventAsToggle;
    [SerializeField]
    bool m_hideBackElements;
    [SerializeField]
    private UIVisibilityElementType[] hideElementTypes;

    /// <summary>
    /// Set in Start; until then OnEnable ignores activations, so the first show is handled by
    /// Start.
    /// </summary>
    bool m_startPassed = false;
    /// <summary>
    /// True between a show and its hide. OnDisable runs the hide steps only for a window that
    /// actually went through OnWidnowShowing.
    /// </summary>
    bool m_onShowCalled = false;

    /// <summary>
    /// Records an activation requested by the show event before Start; otherwise m_hideOnStart
    /// would deactivate the window right after it opened.
    /// </summary>
    bool activateAfterStart;
    UIPopupWindowGroup m_windowGroup;

    /// <summary>
    /// Parameter of the last tracked show event, kept for subclasses to read, for example in
    /// OnShow.
    /// </summary>
    protected object onShowParams = null;

    void Awake() 
    {
        if (transform.parent != null)
        {
            // The window group is looked up only on the direct parent.
            m_windowGroup = transform.parent.GetComponent<UIPopupWindowGroup>();
        }

        if (m_showEventToTrack != GlobalEvents.None)
        {
            EventManager.Subsribe(m_showEventToTrack, OnShowEvent);
        }

        OnAwake();
    }

    void Start()
    {
        m_startPassed = true;
        string selfName = name;
        OnStart();

        if (m_hideOnStart)
        {
            // Deactivating here fires OnDisable, but m_onShowCalled is still false, so no hide
            // notifications go out.
            gameObject.SetActive(false);
        }
        else if (gameObject.activeSelf)
        {
            // make an initialization if window should be visible after start
            OnWidnowShowing();
        }

        // Example: the show event fires before Start. The window is activated and flagged, Start
        // hides it because of m_hideOnStart, and then it is reactivated here. This time OnEnable
        // performs the full show, because m_startPassed is set.
        if (activateAfterStart)
        {
            gameObject.SetActive(true);
        }
    }

    void OnEnable()
    {
        //just not to break teh old logic
        if (m_startPassed == false)
        {
            return;
        }

        OnWidnowShowing();
    }

    void OnDisable()
    {
        // Deactivating a window that never showed does nothing; the flag is reset, so one show
        // produces at most one hide.
        if (m_onShowCalled)
        {
            m_onShowCalled = false;
            if (m_hideBackElements)
            {
                EventManager.SendEvent(GlobalEvents.OnShowUIElements, hideElementTypes);
            }

            OnHide();
            
            if (m_windowGroup != null)
            {
                m_windowGroup.OnWindowHiding(this);
            }
        }
    }

    void OnDestroy()
    {
        if (m_showEventToTrack != GlobalEvents.None)
        {
            EventManager.Unsubsribe(m_showEventToTrack, OnShowEvent);
        }
        OnWindowDestroy();
    }

    void Update()
    {
        OnUpdate();
    }

    void LateUpdate()
    {
        OnLateUpdate();
    }

    void OnWidnowShowing()
    {
        m_onShowCalled = true;

        if (m_windowGroup != null)
        {
            m_windowGroup.OnWindowShowing(this);
        }

        if (m_hideBackElements)
        {
            EventManager.SendEvent(GlobalEvents.OnHideUIElements,hideElementTypes);
        }

        OnShow();

        if (m_effectTargetType == EffectTargetType.Object)
        {
            OnShowEffect(m_effectTargetObect);
        }
        else if (m_effectTargetType == EffectTargetType.Self)
        {
            OnShowEffect(gameObject.GetComponent<RectTransform>());
        }
    }

    void OnShowEffect(RectTransform targetObjectRT)
    {
        // effect is to move the object from top of the screen to the final position

        Vector3 targetPosition = targetObjectRT.transform.localPosition;

        // relocate the target object
        Vector3[] v = new Vector3[4];
        Canvas canvas = gameObject.FindInParents<Canvas>();
        RectTransform canvasRT = canvas.GetComponent<RectTransform>();
        canvasRT.GetLocalCorners(v);

        Vector3 t = transform.localPosition;
        // Corners come back bottom-left first, so v[1].y - v[0].y is the canvas height. The target
        // starts one canvas height below the dialog's own local position. Example: with a height
        // of 1080 and the dialog at y 0, the target starts at y -1080 and then tweens back to its
        // saved y.
        t.y -= v[1].y - v[0].y;
        targetObjectRT.transform.localPosition = t;

        // animate the target object
        LTDescr descr = LeanTween.moveLocalY(targetObjectRT.gameObject, targetPosition.y, m_showAnimationTime);
        descr.setEase(LeanTweenType.easeInOutBack);
        // OnShowComplete fires only for windows that use a show effect.
        descr.onComplete = OnShowComplete;
    }

    void OnHideEffect(RectTransform targetObjectRT)
    {
        // The window is deactivated only when the shrink ends, so OnHide runs after the animation.
        LeanTween.scale(targetObjectRT, new Vector3(0.01f, 0.01f, 0.01f), m_hideAnimationTime).setEase(LeanTweenType.easeInQuad).setOnComplete(() => DisableWindowRestoreScale());
    }

    protected virtual void OnAwake() {}
    protected virtual void OnStart() {}
    protected virtual void OnShow() {}
    protected virtual void OnShowComplete() {}
    protected virtual void OnHide() {}
    protected virtual void OnWindowDestroy() {}
    protected virtual void OnUpdate() {}
    protected virtual void OnLateUpdate() {}
   


    public void CloseWindow()
    {
        if (m_effectTargetType == EffectTargetType.Object)
        {
            OnHideEffect(m_effectTargetObect);
        }
        else if (m_effectTargetType == EffectTargetType.Self)
        {
            OnHideEffect(gameObject.GetComponent<RectTransform>());
        }
        else
        {
            // Without an effect target, the window closes immediately.
            gameObject.SetActive(false);
        }
    }

    void DisableWindowRestoreScale()
    {
        gameObject.SetActive(false);
        if (m_effectTargetType == EffectTargetType.Object)
        {
            // Scale is restored after deactivation so the next show starts at full size.
            m_effectTargetObect.transform.localScale = Vector3.one;
        }
        else if (m_effectTargetType == EffectTargetType.Self)
        {
            gameObject.transform.localScale = Vector3.one;
        }
    }

    private void OnShowEvent(object param)
    {
        onShowParams = param;
        // Toggle mode closes an open window through CloseWindow, with its animation, and opens a
        // closed one. Plain mode only ever opens, and only plain mode sets activateAfterStart.
        if (m_showEventAsToggle)
        {
            //pay attention!!! this is a toogle.
            if (gameObject.activeSelf)
            {
                CloseWindow();
            }
            else
            {
                gameObject.SetActive(true);
            }
        }
        else
        {
            gameObject.SetActive(true);

            if (!m_startPassed)
            {
                activateAfterStart = true;
            }
        }
    }
}
