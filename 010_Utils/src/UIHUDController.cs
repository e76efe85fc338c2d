/*
 * Runs the battle HUD. It spawns dialog, level-info, card-effect and help panels under itself. It
 * then connects the local player's card observers and the global EventManager events to the card
 * panel, the red zone and the camera. Init must run before the HUD is used, and DeInit (also
 * called from OnDestroy) undoes the subscriptions Init made; m_initialized records which of the
 * two ran last. A card play goes BeginCardDrag, then repeated OnCardDrag calls, then EndCardDrag,
 * which calls ApplyCard; draggedCardDesc and openCard carry the drag state between these calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIHUDController : MonoBehaviour
{
    [SerializeField]
    protected HudCardPanelController cardPanelController;

    [SerializeField]
    private HudCardTargetSelector cardTargetSelecorUI;

    [SerializeField]
    private RectTransform pauseMenu;
    [SerializeField]
    private UseCardEffectsController cardsEffectController;
    [SerializeField]
    private HelpMenu helpPrefab;
    [SerializeField]
    private CanvasGroup blockedElement;

    [SerializeField]
    private GameObject battleResultDialog;

    [SerializeField]
    private UIHUDRedZone redZone;

    /// <summary>
    /// Both LevelInfoPrefab and LevelInfoRoot must be assigned for Init to spawn the level info; if
    /// either is null, that step is skipped.
    /// </summary>
    public GameObject LevelInfoPrefab;
    public GameObject LevelInfoRoot;

    [SerializeField]
    private GameObject purchaseTokensDialog;
    [SerializeField]
    private GameObject buyTimeDialog;
    [SerializeField]
    private GameObject RateMeDialog;

    public UIHUDRedZone RedZone { get { return redZone; } }

    private HelpMenu help;

    /// <summary>
    /// IsRectSelecter falls back to this flag when Space is not held.
    /// </summary>
    private bool m_rectSelectionMode;
    private bool m_initialized = false;
    /// <summary>
    /// Fractions of screen width and height that form the edge bands where dragging a card scrolls
    /// the camera; 0.1 means the outer 10% on each side.
    /// </summary>
    float horizontalBorder = 0.1f;
    float verticalBorder = 0.1f;
    /// <summary>
    /// Multiplies the offset from screen centre that OnCardDrag passes to the camera.
    /// </summary>
    float speedScroll = 10f;
    
    // offset of the target marker from the finger, as a fraction of the screen size
    float targetOffset = 0.05f;

	// Need access to the widget rects for CM so maintain a dict.
	readonly Dictionary<UIWidgetSizeTracker, float[]> widgetViewportRects = new Dictionary<UIWidgetSizeTracker, float[]>();

    /// <summary>
    /// Runs before Init, so the four dialog panels exist as HUD children whether or not Init is
    /// ever called.
    /// </summary>
    private void Awake()
    {
        CreatePanelInstance(battleResultDialog);
        CreatePanelInstance(purchaseTokensDialog);
        CreatePanelInstance(buyTimeDialog);
        CreatePanelInstance(RateMeDialog);
    }

    /// <summary>
    /// Clones the prefab under the HUD, resets scale and position, and zeroes sizeDelta so the size
    /// follows the anchors alone; the cast expects the prefab root to carry a RectTransform.
    /// </summary>
    private void CreatePanelInstance(GameObject prefab)
    {
        GameObject newObj = UnityEngine.Object.Instantiate(prefab);
        newObj.transform.SetParent(this.transform);
        newObj.transform.localScale = Vector3.one;
        newObj.transform.localPosition = Vector3.zero;
        (newObj.transform as RectTransform).sizeDelta = Vector2.zero;
    }

    private void OnDestroy()
    {
        DeInit();
    }

    /// <summary>
    /// Wires the HUD to the current battle. Card observers are tied to the local player found at
    /// this moment, and DeInit looks the player up again to unsubscribe.
    /// </summary>
    public void Init()
    {
        cardPanelController.Init(RedZone);
        if (LevelInfoPrefab != null && LevelInfoRoot != null)
        {
            GameObject newObj = UnityEngine.Object.Instantiate(LevelInfoPrefab);
            newObj.transform.SetParent(LevelInfoRoot.transform);
            RectTransform rt = newObj.GetComponent<RectTransform>();
            // Resets the spawned level info relative to LevelInfoRoot, so it sits at the root's
            // origin with a size driven by its anchors.
            rt.localScale = new Vector3(1, 1, 1);
            rt.position = Vector3.zero;
            rt.sizeDelta = Vector2.zero;
            rt.anchoredPosition = Vector2.zero;
            UILevelInfo levelInfo = newObj.GetComponent<UILevelInfo>();
            if (levelInfo != null)
            {
                levelInfo.SetDialogMode(false);
            }
        }

        // With no local player, no card observers are hooked, and in-game card changes will not
        // reach the panel.
        Player localPlayer = BattleControllers.GetPlayersController().GetLocalPlayer();
        if (localPlayer != null)
        {
            localPlayer.AddCardObserver.Subscribe(onAddCardInGame);
            localPlayer.RemoveCardObserver.Subscribe(RemoveCard);
            localPlayer.ApplyCardObserver.Subscribe(OnCardApplied);
            localPlayer.RejectCardObserver.Subscribe(OnCardRejected);
        }

        //// card target selector

        GameObject newObjt = UnityEngine.Object.Instantiate<GameObject>(this.cardsEffectController.gameObject);

        newObjt.transform.SetParent(this.transform);
        // The effect controller is placed at a fixed child index, so its draw order among the
        // HUD's children depends on the first four children staying in place.
        newObjt.transform.SetSiblingIndex(4);
        newObjt.transform.localScale = Vector3.one;
        newObjt.transform.position = Vector3.zero;

        // From here on, the field refers to the spawned clone rather than the serialized original,
        // and StartEffect calls go to the clone.
        cardsEffectController = newObjt.GetComponent<UseCardEffectsController>();
        cardsEffectController.transform.position = Vector3.zero;
        cardsEffectController.transform.localPosition = Vector3.zero;

        GameObject newObj2 = UnityEngine.Object.Instantiate(helpPrefab.gameObject) as GameObject;
        newObj2.transform.SetParent(this.transform);
        // As the last sibling, the help menu draws above every other HUD child.
        newObj2.transform.SetAsLastSibling();
        newObj2.transform.localScale = Vector3.one;
        newObj2.transform.localPosition = Vector3.zero;
        (newObj2.transform as RectTransform).sizeDelta = Vector2.zero;
        help = newObj2.GetComponent<HelpMenu>();

        // NetDialogController may be absent, for example in a scene without it; the
        // connection-loss pause is then not wired.
        if (SingletonMonoBehaviour<NetDialogController>.Instance)
        {
            SingletonMonoBehaviour<NetDialogController>.Instance.OnlineStatusObserver.Subscribe(ConnectionStatus);
        }

        EventManager.Subsribe(GlobalEvents.RegisterWidgetRectSupplier, OnRegisterWidgetRectSupplier);
        EventManager.Subsribe(GlobalEvents.UpdateWidgetRectSupplier, OnUpdateWidgetRectSupplier);
        EventManager.Subsribe(GlobalEvents.DeleteWidgetRectSupplier, OnDeleteWidgetRectSupplier);
        EventManager.Subsribe(GlobalEvents.CardUseAnimationFinished, CardUseEffectFinished);

        EventManager.Subsribe(GlobalEvents.HudCardDropped, OnCardDrop);
        EventManager.Subsribe(GlobalEvents.HudCardDrag, OnCardDrag);
        EventManager.Subsribe(GlobalEvents.HudCardBeginDrag, BeginCardDrag);
        EventManager.Subsribe(GlobalEvents.HudCardEndDrag, EndCardDrag);

        EventManager.Subsribe(GlobalEvents.PauseMenuRestart, OnRestartLevel);
        EventManager.Subsribe(GlobalEvents.PauseMenuOptions, OnOptions);
        EventManager.Subsribe(GlobalEvents.PauseMenuExit, OnExit);
        EventManager.Subsribe(GlobalEvents.PauseMenuHelp, OnHelp);
        EventManager.Subsribe(GlobalEvents.PauseMenuTasks, OnTask);

        // Cards already in hand are added without animation, while cards gained later arrive
        // through onAddCardInGame with animation.
        List<string> cardsInHand = BattleControllers.GetGameCardController().GetCardsInHand(BattleControllers.GetPlayersController().GetLocalPlayer());
        if (cardsInHand != null)
        {
            foreach (string id in cardsInHand)
            {
                AddCard(id);
            }
        }

        // UIInputBlocker
        if (m_initialized == false)
        {
            // The m_initialized check keeps a second Init without DeInit from adding this
            // subscription again.
            BattleControllers.GetInputController().UIInputBlockObserver.Subscribe(UIBlocker);
        }

        m_initialized = true;
    }

    public void DeInit()
    {
        // Returns early when Init has not run, so OnDestroy on a HUD that was never initialized
        // does nothing.
        if (m_initialized == false)
        {
            return;
        }

        if (SingletonMonoBehaviour<NetDialogController>.Instance)
        {
            SingletonMonoBehaviour<NetDialogController>.Instance.OnlineStatusObserver.UnSubscribe(ConnectionStatus);
        }

        BattleControllers.GetInputController().UIInputBlockObserver.UnSubscribe(UIBlocker);

        EventManager.Unsubsribe(GlobalEvents.RegisterWidgetRectSupplier, OnRegisterWidgetRectSupplier);
        EventManager.Unsubsribe(GlobalEvents.UpdateWidgetRectSupplier, OnUpdateWidgetRectSupplier);
        EventManager.Unsubsribe(GlobalEvents.DeleteWidgetRectSupplier, OnDeleteWidgetRectSupplier);
        EventManager.Unsubsribe(GlobalEvents.CardUseAnimationFinished, CardUseEffectFinished);

        EventManager.Unsubsribe(GlobalEvents.HudCardDropped, OnCardDrop);
        EventManager.Unsubsribe(GlobalEvents.HudCardDrag, OnCardDrag);
        EventManager.Unsubsribe(GlobalEvents.HudCardBeginDrag, BeginCardDrag);
        EventManager.Unsubsribe(GlobalEvents.HudCardEndDrag, EndCardDrag);

        EventManager.Unsubsribe(GlobalEvents.PauseMenuRestart, OnRestartLevel);
        EventManager.Unsubsribe(GlobalEvents.PauseMenuOptions, OnOptions);
        EventManager.Unsubsribe(GlobalEvents.PauseMenuExit, OnExit);
        EventManager.Unsubsribe(GlobalEvents.PauseMenuHelp, OnHelp);
        EventManager.Unsubsribe(GlobalEvents.PauseMenuTasks, OnTask);

        Player localPlayer = BattleControllers.GetPlayersController().GetLocalPlayer();
        if (localPlayer != null)
        {
            localPlayer.AddCardObserver.UnSubscribe(onAddCardInGame);
            localPlayer.RemoveCardObserver.UnSubscribe(RemoveCard);
            localPlayer.ApplyCardObserver.UnSubscribe(OnCardApplied);
            localPlayer.RejectCardObserver.UnSubscribe(OnCardRejected);
        }

        m_initialized = false;
    }

    public void HidePauseMenu()
    {
    }

    public void ShowPauseMenu()
    {
    }

    public void HideWinDialog()
    {
    }

    public void ShowWinDialog()
    {
    }

    public void HideFailDialog()
    {
    }

    public void ShowFailDialog()
    {
    }

    public void ShowGamePanels()
    {
    }

    public void HideGamePanels()
    {
    }

    /// <summary>
    /// The HudCardController of the card being dragged, set by BeginCardDrag and read by the drag,
    /// target and apply steps until the next BeginCardDrag.
    /// </summary>
    HudCardController draggedCardDesc = null;
    Player.HEFittingCardMode fittingCardMode;

    /// <summary>
    /// Order matters: the red-zone indication is hidden first, then ApplyCard reads the drop point,
    /// then the cross is removed and the player leaves card-working mode.
    /// </summary>
    void EndCardDrag(object param)
    {
        DropInformation dropInfo = param as DropInformation;
        redZone.ShowIndication(false);
        ApplyCard(dropInfo);
        SetTarget(false);
		BattleControllers.GetPlayersController().GetLocalPlayer().SetCardWorking(false);
    }

    /// <summary>
    /// Returns true only for cards whose focus is GlobalTimeBomb or OnUnit; an unknown id gives
    /// false.
    /// </summary>
    bool IsCanUseCard(string cardId)
    {
        bool canUse = false;
        CardDescription cd = CardDescriptionsController.GetCardDescriptionById(cardId);
        if (cd != null)
        {
            if (cd.TargetFocus == CardDescription.Focus.GlobalTimeBomb || cd.TargetFocus == CardDescription.Focus.OnUnit)
            {
                canUse = true;
            }
        }

        return canUse;
    }

    /// <summary>
    /// Decides the outcome of a drop. A drop in the red zone, or one the player refuses through
    /// IsApplayCardGranted, ends the use as not applied. Otherwise the panel is told the use went
    /// ahead, and the card is played if IsCanUseCard passes; if it fails, the reason is shown to
    /// the player.
    /// </summary>
    void ApplyCard(DropInformation dropInfo)
    {
        // there was never a drag so the Description will be null.
        if (dropInfo.pointerEventData == null)
        {
            cardPanelController.FinishedUse(false);
            BattleControllers.GetPlayersController().GetLocalPlayer().RemoveCross();
            return;
        }

        Vector2 pos = new Vector2(dropInfo.pointerEventData.position.x, dropInfo.pointerEventData.position.y);
        Vector3 positionIfTimeBomb = Vector3.zero;

        // The red-zone test comes first, so IsApplayCardGranted is not asked for drops inside the
        // zone.
        if (redZone.IsInZOne(pos) || !BattleControllers.GetPlayersController().GetLocalPlayer().IsApplayCardGranted(draggedCardDesc.cardId, ref positionIfTimeBomb))
        {
            cardPanelController.FinishedUse(false);
        }
        else
        {
            CardUnavaliableReson[] reasons;
            cardPanelController.FinishedUse(true);
            if (BattleControllers.GetPlayersController().GetLocalPlayer().IsCanUseCard(draggedCardDesc.cardId, out reasons))
            {
                // Time-bomb cards start their effect at the drop point. Other cards already
                // started theirs in OnCardDrag when the drag first left the red zone.
                if (draggedCardDesc.Description.TargetFocus == CardDescription.Focus.GlobalTimeBomb)
                {
                    cardPanelController.PrepareToUseCard();
                    Vector3 position = new Vector3(dropInfo.pointerEventData.position.x, dropInfo.pointerEventData.position.y, 0);
                    cardsEffectController.StartEffect(draggedCardDesc.Description, position);
                }

                BattleControllers.GetPlayersController().GetLocalPlayer().UseCard(draggedCardDesc.Description.id);
            }
            else
            {
                // When the check fails, FinishedUse(true) has already been sent and UseCard is not
                // called.
                ShowErrorMessage(reasons);
            }
        }

        // Both the granted and refused paths end by removing the target cross.
        BattleControllers.GetPlayersController().GetLocalPlayer().RemoveCross();
    }

    void OnCardDrop(object param)
    {

    }

    public void CardUseEffectFinished(object obj)
    {
    }

    /// <summary>
    /// Showing creates the cross at the origin; the caller is expected to move it with
    /// UpdateTarget.
    /// </summary>
    void SetTarget(bool show)
    {
        if (show)
        {
            BattleControllers.GetPlayersController().GetLocalPlayer().CreateCross(draggedCardDesc.Description.id, Vector2.zero);

        }
        else
        {
            BattleControllers.GetPlayersController().GetLocalPlayer().RemoveCross();
        }
    }

    //called while the drag occurs
    void UpdateTarget(Vector2 position)
    {
        // For point and unit targets, the cross is shifted left and up from the finger so it stays
        // visible. On a 1920x1080 screen, (500, 300) becomes (404, 354).
        if (draggedCardDesc.Description.TargetFocus == CardDescription.Focus.OnPoint || draggedCardDesc.Description.TargetFocus == CardDescription.Focus.OnUnit)
        {
            position.x = position.x - (UnityEngine.Screen.width * this.targetOffset);
            position.y = position.y + (Screen.height * this.targetOffset);
        }

        BattleControllers.GetPlayersController().GetLocalPlayer().UpdateCross(draggedCardDesc.cardId, position);
    }

    /// <summary>
    /// Becomes true once the current drag first leaves the red zone; BeginCardDrag resets it.
    /// </summary>
    bool openCard = false;

    /// <summary>
    /// Until the drag leaves the red zone, it only watches for that exit. After the exit, each call
    /// keeps the zone indication and the target cross in step with the finger and scrolls the
    /// camera near the screen edges.
    /// </summary>
    void OnCardDrag(object param)
    {
        Vector2 position = (Vector2)param;
       
        if (openCard == true)
        {
            bool isInZone = redZone.IsInZOne(position);
            bool isInd = redZone.IsIndicationVisible();
            
            // When the finger crosses the zone border, entering hides the cross and leaving shows
            // it again at the finger.
            if (isInZone != isInd)
            {               
                redZone.ShowIndication(isInZone);
                if (isInZone == true)
                {
                    SetTarget(false);
                }
                else
                {
                    SetTarget(true);
                    UpdateTarget(position);
                }
            }
            else if (isInd == false)
            {
                // Outside the zone with no border crossing, only the cross position is updated.
                UpdateTarget(position);
            }

            // Inside the edge bands, the scroll is the offset from the screen centre in screen
            // fractions. At x = 95% and y = 50%, relativeX 0.95 passes the 0.9 limit, giving
            // (0.45, 0), and ×10 gives (4.5, 0).
            float relativeX = position.x / Screen.width;
            float relativeY = position.y / Screen.height;
            Vector2 scrollVector;
            scrollVector = new Vector2();
            if (relativeX <= horizontalBorder || relativeX >= 1f - horizontalBorder || relativeY <= verticalBorder || relativeY >= 1f - verticalBorder)
            {
                scrollVector.x = relativeX - 0.5f;
                scrollVector.y = relativeY - 0.5f;
            }
            RTSCameraController cameraController = BattleControllers.GetCameraController();

            if (cameraController != null)
            {
                // The camera is asked to move from the screen centre to the centre plus the
                // scroll; away from the edges, the scroll stays zero and both points are equal.
                Vector2 currentPosition = new Vector2(Screen.width / 2f, Screen.height / 2f);
                scrollVector *= speedScroll;
                scrollVector = currentPosition + scrollVector;
                cameraController.translateCamera(currentPosition, scrollVector);
            }
        }
        else if (redZone != null && draggedCardDesc != null)
            // If drag point is outside the redzone and we have not yet started the target selector.
        {
            // This branch opens the card only on the first move outside the zone.
            openCard = !redZone.IsInZOne(position);
            if (openCard == true)
            {
                // Time-bomb cards skip the effect here and start it in ApplyCard at the drop
                // point.
                if (draggedCardDesc.Description.TargetFocus != CardDescription.Focus.GlobalTimeBomb)
                {
                    // Start the card drag animation and the target selector now.                           
                    cardPanelController.PrepareToUseCard();
                    Vector3 screenPos = new Vector3(position.x, position.y, 0);
                    cardsEffectController.StartEffect(draggedCardDesc.Description, screenPos);
                }
                SetTarget(true);
            }
        }
    }

    /// <summary>
    /// A non-GameObject parameter leaves draggedCardDesc null, which keeps OnCardDrag from opening
    /// the card.
    /// </summary>
    void BeginCardDrag(object param)
    {
        openCard = false;
        GameObject obj = param as GameObject;
        draggedCardDesc = null;
        if (obj != null)
        {
            draggedCardDesc = obj.GetComponent<HudCardController>();
		
			BattleControllers.GetPlayersController().GetLocalPlayer().SetCardWorking(true);
            redZone.ShowIndication(true);
        }
    }

    private void ShowErrorMessage(CardUnavaliableReson[] reasons)
    {
        if (reasons != null && reasons.Length > 0)
        {
            NotityController nc = NotityController.GetSelf();

            if (nc != null)
            {
                // Only the first reason is shown; reasons other than the three handled give no
                // message.
                switch (reasons[0])
                {
                    case (CardUnavaliableReson.NotEnoughMoney):
                        {
                            nc.ShowMessage("ID_NOT_ENOUGH_ENERGY_TO_USE_CARD", NotityController.MessageType.simple);
                            break;
                        }
                    case(CardUnavaliableReson.BlockedUseCard):
                        {
                            nc.ShowMessage("ID_BLOCKED_USE_CARD", NotityController.MessageType.simple);
                            break;
                        }
                    case (CardUnavaliableReson.IncorrectPhase):
                        {
                            nc.ShowMessage("ID_WRONG_PHASE_TO_USE_CARD", NotityController.MessageType.simple);
                            break;
                        }
                }

            }
        }
    }

    void OnCardApplied(string cardId)
    {
        cardPanelController.OnCardApplied(cardId);

    }

    void OnCardRejected(string cardId)
    {
        cardPanelController.OnCardRejected(cardId);
    }

    public void AddCard(string cardId)
    {
        cardPanelController.AddCard(cardId);
    }

    public void onAddCardInGame(string cardId)
    {
        cardPanelController.AddCardWithAnimation(cardId);
    }

    public void RemoveCard(string cardId)
    {
        // Removes only the first matching card, so a duplicate id in hand keeps its other copies.
        cardPanelController.RemoveFirstCard(cardId);
    }

    /// <summary>
    /// Returns the dictionary's live value collection, so later registrations and deletions show up
    /// in an enumeration taken earlier.
    /// </summary>
    public IEnumerable<float[]> GetWidgetsViewportRects()
	{
		return widgetViewportRects.Values;
	}

	/// <summary>
	/// Stores the tracker's CachedRect array as it is now; registering the same tracker twice
	/// throws.
	/// </summary>
	void OnRegisterWidgetRectSupplier(object param)
	{
		UIWidgetSizeTracker uiWSTracker = (param as UIWidgetSizeTracker);
		if(widgetViewportRects.ContainsKey(uiWSTracker)) {
			throw new Exception("Key " + uiWSTracker.gameObject.name + " already exists");
		}
		widgetViewportRects.Add(uiWSTracker, uiWSTracker.CachedRect);
	}

	void OnUpdateWidgetRectSupplier(object param)
	{
	}

	/// <summary>
	/// Deleting a tracker that was never registered is ignored.
	/// </summary>
	void OnDeleteWidgetRectSupplier(object param)
	{
		UIWidgetSizeTracker uiWSTracker = (param as UIWidgetSizeTracker);
		if(widgetViewportRects.ContainsKey(uiWSTracker)) {
			widgetViewportRects.Remove(uiWSTracker);
		}
	}

    /// <summary>
    /// Rect selection is on while Space is held, or otherwise whenever m_rectSelectionMode is set.
    /// </summary>
    public bool IsRectSelecter()
    {
        bool rectSelectionMode = false;
        
        rectSelectionMode = Input.GetKey(KeyCode.Space);

        if (rectSelectionMode == false)
        {
            rectSelectionMode = m_rectSelectionMode;
        }

        return rectSelectionMode;
    }

    private void Update()
    {
    }

    /// <summary>
    /// Opens the pause menu whenever the application is paused and sent to the background.
    /// </summary>
    private void OnApplicationPause(bool appPause)
    {
        if (appPause == true)
        {
            ShowPause();
        }
    }

    public void ShowPause()
    {
        // Only opens the menu when it is inactive; the search includes inactive children so that
        // HUDPauseMenu is found.
        if (pauseMenu.gameObject.activeSelf == false)
        {
            HUDPauseMenu pm = pauseMenu.GetComponentInChildren<HUDPauseMenu>(true);
            if (pm != null) { pm.Show(); }
        }
    }

    /// <summary>
    /// Losing the connection opens the pause menu; coming back online does nothing here.
    /// </summary>
    private void ConnectionStatus(bool online)
    {
        if (online == false)
        {
            if (pauseMenu.gameObject.activeSelf == false)
            {
				ShowPause();
            }
        }
    }

    private void OnRestartLevel(object param)
    {
        // The restart button forces a loss rather than reloading the level.
        GameWorld.GetInstance().ForceLose();
    }

    private void OnOptions(object param)
    {

    }

    private void OnExit(object param)
    {
        // Leaves the battle by loading the MainScreen level with empty extra arguments.
        GlobalControllers.Instance.LevelLoadController.LoadLevel("MainScreen", string.Empty, string.Empty);
    }

    private void OnHelp(object param)
    {
    }

	public void OnHelpButton()
	{
		// Relies on Init having created the help menu instance.
		help.gameObject.SetActive(true);
	}

    private void OnTask(object param)
    {
    }

    /// <summary>
    /// While input is blocked, the blocked element stops taking raycasts, and it takes them again
    /// when the block is lifted.
    /// </summary>
    void UIBlocker(bool block)
    {
        if (blockedElement != null)
        {
            blockedElement.blocksRaycasts = !block;
        }
    }
}
