/*
 * Drives the back frames of a HUD card. It shows one of two frames, available or unavailable, each
 * with its own animation object. It also runs a drag-error animation and a use-card animation, and
 * shows a button that cancels card use. The FrameState setter switches frames, and Animator
 * triggers start the error and use animations. onAnimationErrorFinished and onEndUseCardAnimation
 * undo what those animations changed. The cancel button appears on a global event and hides when
 * the local player's card is applied, rejected or cancelled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityExtensions;

public class HudCardBackController : MonoBehaviour
{
    public enum CardFrameState
    {
        Unavailable,
        Available
    };

    /// <summary>
    /// Starts as Unavailable, and Awake applies it, so the unavailable frame shows before any state
    /// is set.
    /// </summary>
    private CardFrameState m_cardFrameState = CardFrameState.Unavailable;
    
    [SerializeField]
    private GameObject m_disableUseCard;

    [SerializeField]
    private GameObject m_unavailableFrame, m_unavailableAnimation, m_availableAnimation, m_availableFrame;

    [SerializeField]
    private RectTransform BackFrames;

    private Animator DragErrorAnimation;
    /// <summary>
    /// dragErrorAnimationStarted stops repeated calls from retriggering the error animation until
    /// onAnimationErrorFinished clears it; useCardAnimationStarted is exposed through CardIsUning.
    /// </summary>
    private bool dragErrorAnimationStarted = false, useCardAnimationStarted = false;

    private HudCardPanelController cardPanel;
    void Awake()
    {
        SwitchFrame(m_cardFrameState);
        DragErrorAnimation = GetComponent<Animator>();
    }

    void Start()
    {
        EventManager.Subsribe(GlobalEvents.ShowCancelUseCardButton, ShowDisableUseCardButton);
        // These subscriptions are undone in OnDestroy, which first checks that the battle
        // controllers and the local player still exist.
        BattleControllers.GetPlayersController().GetLocalPlayer().ApplyCardObserver.Subscribe(OnCardApllied);
        BattleControllers.GetPlayersController().GetLocalPlayer().RejectCardObserver.Subscribe(OnCardRejected);
        cardPanel = gameObject.FindInParents<HudCardPanelController>();
    }

    void OnDestroy()
    {
        EventManager.Unsubsribe(GlobalEvents.ShowCancelUseCardButton, ShowDisableUseCardButton);
        if(BattleControllers.IsInited() && BattleControllers.GetPlayersController() != null && BattleControllers.GetPlayersController().GetLocalPlayer() != null)
        {
            BattleControllers.GetPlayersController().GetLocalPlayer().ApplyCardObserver.UnSubscribe(OnCardApllied);
            BattleControllers.GetPlayersController().GetLocalPlayer().RejectCardObserver.UnSubscribe(OnCardRejected);
        }
    }

    /// <summary>
    /// Hides both frames, then shows the one for state. EnableBackAnimation reads m_cardFrameState
    /// rather than state, so the new state must be stored first, as the FrameState setter does.
    /// </summary>
    private void SwitchFrame(CardFrameState state)
    {
        m_unavailableFrame.SetActive(false);
        m_availableFrame.SetActive(false);

        switch (state)
        {
            case CardFrameState.Unavailable:
                m_unavailableFrame.SetActive(true);
                break;

            case CardFrameState.Available:
                m_availableFrame.SetActive(true);
                break;
        }

        EnableBackAnimation();
    }

    /// <summary>
    /// Activates the animation object for the current state if it is not already active; the other
    /// state's animation object is not touched here.
    /// </summary>
    public void EnableBackAnimation()
    {
        switch (m_cardFrameState)
        {
            case CardFrameState.Unavailable:
                if (!m_unavailableAnimation.activeSelf)
                {
                    m_unavailableAnimation.SetActive(true);
                } 
                break;

            case CardFrameState.Available:
                if (!m_availableAnimation.activeSelf) 
                {
                    m_availableAnimation.SetActive(true);
                }
                break;
        }
    }

    public void DisableBackAnimation()
    {
        switch (m_cardFrameState)
        {
            case CardFrameState.Unavailable:
                m_unavailableAnimation.SetActive(false);                
                break;

            case CardFrameState.Available:
                m_availableAnimation.SetActive(false);
                break;
        }
    }

    public CardFrameState FrameState
    {
        get
        {
            return m_cardFrameState;
        }

        set
        {
            // Setting the same state again is ignored, so frames and animations are not reapplied.
            if (m_cardFrameState == value)
            {
                return;
            }
            
            m_cardFrameState = value;
            SwitchFrame(m_cardFrameState);
        }
    }  

    public void StartDragErrorAnimation()
    {
        // The sound plays on every call, even while the error animation is already marked as
        // running.
        PlaySound();
        if (dragErrorAnimationStarted == false)
        {
            // Moving BackFrames to the last sibling draws it above its siblings during the error
            // animation; onAnimationErrorFinished moves it back to first.
            BackFrames.SetAsLastSibling();
            DragErrorAnimation.SetTrigger("CardUnavaliable");
            dragErrorAnimationStarted = true;
        }
    }

    private void PlaySound()
    {
        HudCardController card = GetComponentInChildren<HudCardController>();
        if (card == null)
            return;

        CardUnavaliableReson[] problems;
        // IsCanUseCard fills problems with the reasons the card cannot be used. Each matching
        // reason plays its own clip, so both clips can play at once.
        bool isAvaliable = BattleControllers.GetPlayersController().GetLocalPlayer().IsCanUseCard(card.cardId, out problems);

        if (isAvaliable == false && problems != null)
        {
            if (System.Array.IndexOf<CardUnavaliableReson>(problems, CardUnavaliableReson.NotEnoughMoney) >= 0)
                AudioController.Play("card_use_no_money");

            if (System.Array.IndexOf<CardUnavaliableReson>(problems, CardUnavaliableReson.IncorrectPhase) >= 0)
                AudioController.Play("card_use_no_phase");
        }
    }

    public void onAnimationErrorFinished()
    {
        BackFrames.SetAsFirstSibling();
        dragErrorAnimationStarted = false;
    }

    void OnDisable()
    {
        // When the object is disabled while the error animation is marked as running, the finish
        // step runs here to restore the flag and sibling order, and the unavailable frame's colour
        // is reset to white.
        if(dragErrorAnimationStarted)
        {
            onAnimationErrorFinished();
            m_unavailableFrame.GetComponent<Image>().color = Color.white;
        }
    }

    public bool CardIsUning
    {
        get
        {
            return useCardAnimationStarted;
        }
    }

    public void StartUseCardAnimation()
    {
        useCardAnimationStarted = true;
        DragErrorAnimation.SetTrigger("UseCard");
        if (GetComponentInChildren<CardAvailableController>() == null)
        {
            Debug.LogError("fuck");
        }
        // The CardAvailableController stays disabled for the whole use animation and is re-enabled
        // in onEndUseCardAnimation.
        GetComponentInChildren<CardAvailableController>().enabled = false;
    }

    public void onEndUseCardAnimation()
    {
        useCardAnimationStarted = false;
        GetComponentInChildren<CardAvailableController>().enabled = true;
        LayoutElement element = GetComponent<LayoutElement>();
        // Restores the layout width and the available frame's full alpha, then deactivates the
        // card and tells the panel the animation ended.
        element.preferredWidth = 284;
        element.minWidth = 284;
        Image image = m_availableFrame.GetComponent<Image>();
        Color imageProps = image.color;
        imageProps.a = 1;
        image.color = imageProps;
        gameObject.SetActive(false);
        cardPanel.onCardUseAnimationEnd();
    }

    public void onDisableCardUse()
    {
        BattleControllers.GetPlayersController().GetLocalPlayer().CancelUseCard();
        HideDisableUseCardButton();
    }

    public void ShowDisableUseCardButton(object param)
    {
        DebugExtension.Log("showdisableButton");
        m_disableUseCard.SetActive(true);
        // Reparents the button to this object's grandparent, keeping its world position.
        // HideDisableUseCardButton puts it back under this object.
        m_disableUseCard.transform.SetParent(transform.parent.parent, true);
    }

    private void HideDisableUseCardButton()
    {
        m_disableUseCard.SetActive(false);
        m_disableUseCard.transform.SetParent(transform, true);
    }

    private void OnCardApllied(string cardId)
    {
        // Applied and rejected cards both only hide the cancel button; the card id is not used.
        HideDisableUseCardButton();
    }

    private void OnCardRejected(string cardId)
    {
        HideDisableUseCardButton();
    }
}
