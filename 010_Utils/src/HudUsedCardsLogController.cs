/*
 * Builds the HUD log of used cards and previews a selected entry. For each card use reported by
 * the game card controller, it instantiates an icon from the player or enemy prefab and queues it.
 * Queued icons are revealed one at a time: a tween fades the icon in while growing a spacer panel
 * to the icon's height, then hands the icon to the layout and starts the next one. Selecting a
 * history icon toggles an expanded card placed level with it, and only one icon is active at a
 * time. In ledder mode, opponent cards are not added to the log.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HudUsedCardsLogController : MonoBehaviour
{
    [SerializeField]
    private GameObject iconPrefabPlayer;
    [SerializeField]
    private GameObject iconPrefabEnemy;
    [SerializeField]
    private RectTransform expandedCard;
    [SerializeField]
    private Animator effectAnimator;
    [SerializeField]
    private RectTransform addingPanel;
    [SerializeField]
    private ScrollRect scrollRect;
    
    private HudCardController expandedCardController;
    private List<HudUsedCardIconNew> iconsToAdd;
    private bool animationStarted = false;
    private CanvasGroup cg;
    private LayoutElement lay;
    private float height;
    private Vector3 pos;
    private HudUsedCardIconNew activeIcon;
    private bool ledderMode = false;

    void Start()
    {
        BattleControllers.GetGameCardController().UseCardObserver.Subscribe(this.OnUseCard);
        EventManager.Subsribe(GlobalEvents.HudHistoryCardSelected, this.OnHistoryIconSelected);
        this.expandedCardController = this.expandedCard.GetComponentInChildren<HudCardController>();
        this.expandedCard.gameObject.SetActive(false);
        EventManager.Subsribe(GlobalEvents.HudHistoryCardDoubleClick, this.OnExpandedCardDoubleClick);
        this.iconsToAdd = new List<HudUsedCardIconNew>();
        lay = addingPanel.GetComponent<LayoutElement>();
        // The spacer's world position is captured once. Each new icon is placed there during its
        // reveal.
        pos = addingPanel.position;
        // This is an exact type comparison, so subclasses of ChallengeLedderDescriptor do not turn
        // on ledder mode.
        if (SingletonMonoBehaviour<CampaignsController>.Instance.getActiveCampaign().GetType() == typeof(ChallengeLedderDescriptor))
        {
            ledderMode = true;
        }
    }

    void OnDestroy()
    {
        // The card controller is unsubscribed only while BattleControllers reports it is inited.
        if (BattleControllers.IsInited())
        {
            BattleControllers.GetGameCardController().UseCardObserver.UnSubscribe(this.OnUseCard);
        }        
        EventManager.Unsubsribe(GlobalEvents.HudHistoryCardSelected, this.OnHistoryIconSelected);
        EventManager.Unsubsribe(GlobalEvents.HudHistoryCardDoubleClick, this.OnExpandedCardDoubleClick);
    }

    private void OnUseCard(string cardId, Player player)
    {
        CardDescription desc = CardDescriptionsController.GetCardDescriptionById(cardId);

        GameObject elem;
        if (BattleControllers.GetPlayersController().GetLocalPlayer() == player)
        {
            elem = GameObject.Instantiate<GameObject>(this.iconPrefabPlayer);
        }
        else
        {
            elem = GameObject.Instantiate<GameObject>(this.iconPrefabEnemy);
        }
        HudUsedCardIconNew icon = elem.GetComponent<HudUsedCardIconNew>();
        icon.SetCard(cardId, player);

        // Any newly used card hides an open preview, including one whose icon is not logged
        // afterwards.
        if (expandedCard.gameObject.activeInHierarchy)
        {
            expandedCard.gameObject.SetActive(false);
        }

        if (ledderMode && BattleControllers.GetPlayersController().GetLocalPlayer() != player)
        {
            return;
        }

        this.AddIconToQueue(elem);
        
    }

    private void AddIconToQueue(GameObject elem)
    {
        elem.transform.SetParent(gameObject.transform);
        elem.transform.localScale = new Vector3(1, 1, 1);
        // Inserting at index 1 keeps the newest icon at the top, just after the object at index 0.
        elem.transform.SetSiblingIndex(1); //0 -> Addnew obj - позиция
        elem.GetComponent<CanvasGroup>().alpha = 0;
        // The icon stays invisible and outside the layout until its reveal ends. Meanwhile the
        // spacer alone makes room for it.
        elem.GetComponent<LayoutElement>().ignoreLayout = true;
        this.iconsToAdd.Add(elem.GetComponent<HudUsedCardIconNew>());
        StartAddAnimation();
    }

    private void StartAddAnimation()
    {
        // Only one reveal runs at a time. Later icons wait in iconsToAdd until onNextObject starts
        // them.
        if (animationStarted) return;
        if (scrollRect.IsActive())
        {
            // Keeps the scroll view at the top so the reveal stays in view.
            scrollRect.verticalNormalizedPosition = 1;
        }
        animationStarted = true;
        cg = iconsToAdd[0].GetComponent<CanvasGroup>();
        height = iconsToAdd[0].GetComponent<LayoutElement>().preferredHeight;
        iconsToAdd[0].transform.position = pos;
        // Tweens from 0 to 1 over 1.5 s with easeOutBack, which overshoots past 1 before settling.
        // For example, with a height of 110 the spacer briefly grows past 110 before ending at
        // 110.
        LeanTween.value(gameObject, onAnimationUpdate, 0, 1f, 1.5f).setOnComplete(onNextObject).setEase(LeanTweenType.easeOutBack);
        effectAnimator.SetTrigger("AddIcon");
    }
    private void onAnimationUpdate(float value)
    {
        if (scrollRect.IsActive())
        {
            scrollRect.verticalNormalizedPosition = 1;
        }
        cg.alpha = value;
        lay.preferredHeight = height * value;
        lay.minHeight = height * value;
    }
    public void onNextObject()
    {
        // The icon rejoins the layout in the same step that collapses the spacer to 0, so its
        // space passes from the spacer to the icon at once.
        iconsToAdd[0].GetComponent<LayoutElement>().ignoreLayout = false;
        lay.minHeight = 0;
        lay.preferredHeight = 0;
        iconsToAdd.RemoveAt(0);
        animationStarted = false;
        if (iconsToAdd.Count != 0)
        {
            StartAddAnimation();
        }
    }

    private void OnHistoryIconSelected(object param)
    {
        GameObject iconObj = param as GameObject;
        float pos = (transform as RectTransform).anchoredPosition3D.y;
        Vector3 newPosition = expandedCard.transform.position;
        // Only y comes from the clicked icon; the preview keeps its own x and z.
        newPosition.y = iconObj.transform.position.y;

        HudUsedCardIconNew icon = iconObj.GetComponent<HudUsedCardIconNew>();
        // Clicking the icon that is already selected closes the preview. The mismatch log flags a
        // selected icon that is not the tracked activeIcon.
        if (icon.ButtonSelected)
        {
            if (icon != this.activeIcon)
            {
                DebugExtension.LogError("Active buttons mismatch!");
            }
            icon.ButtonSelected = false;
            this.expandedCard.gameObject.SetActive(false);
            this.activeIcon = null;
        }
        else
        {
            if (!this.expandedCard.gameObject.activeInHierarchy)
            {
                expandedCard.gameObject.SetActive(true);
            }
            // Deselects the previous icon so at most one stays highlighted.
            if (this.activeIcon)
            {
                this.activeIcon.ButtonSelected = false;
            }
            
            expandedCard.transform.position = newPosition;
            icon.ButtonSelected = true;
            this.expandedCardController.SetCard(icon.Descriptor);
            this.activeIcon = icon;
        }
    }

    public void HidePreviewCard()
    {
        // Does nothing when no icon is selected, so repeated calls are harmless.
        if (this.activeIcon != null && this.activeIcon.ButtonSelected)
        {
            this.activeIcon.ButtonSelected = false;
            this.expandedCard.gameObject.SetActive(false);
            this.activeIcon = null;
        }
    }

    private void OnExpandedCardDoubleClick(object param)
    {
    }

}
