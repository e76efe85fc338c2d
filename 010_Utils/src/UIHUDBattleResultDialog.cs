/*
 * Shows the end-of-battle result dialog. It stays hidden until the battle-end observer reports a
 * win or loss, then fills the reward panels, card list, level progress and action buttons in
 * OnEnable, with different rules for ladder, tutorial and regular campaigns. BeginTextEffects
 * plays one queued reward text effect per call, then hands over to BeginCardEffects, which opens
 * one card per call and finally calls BeginProgressBarEffect. The Again, Ok and Next buttons
 * arrive as global events. Their handlers save the profile, check the deck, and then either start
 * a level or show a recharge or attempts dialog, hiding this one until that dialog's finish event
 * arrives.
 */
using System.Collections.Generic;
using TextUtils;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The object must start active so that Start runs. Unity calls the first OnEnable before Start,
/// and m_isInitialized makes that call a no-op. Start then hides the object, and the real setup
/// happens on the second OnEnable, triggered by OnBattleEnd.
/// </summary>
public class UIHUDBattleResultDialog : MonoBehaviour
{
    [SerializeField] private TextUtils.TextLocalization m_levelName;

    [SerializeField] private UnityEngine.UI.Image m_victoryImage;
    [SerializeField] private UnityEngine.UI.Image m_defaetImage;

    /// <summary>
    /// BeginMoveMainImage reparents the victory or defeat image under this panel and tweens it to
    /// the panel's local origin.
    /// </summary>
    [SerializeField] private RectTransform mainImagesPanel;
    [SerializeField] private UILevelMatchProgress m_levelProgress;
    [SerializeField] private RectTransform m_cardListRoot;
    [SerializeField] private RectTransform m_cardsPanel;
    /// <summary>
    /// Shown in place of m_cardListRoot when the rewards contain no card to display.
    /// </summary>
    [SerializeField] private RectTransform m_cardsDummyPanel;
    [SerializeField] private RectTransform m_awardsPanel;
    /// <summary>
    /// Each award panel is filled by its matching Show*Rewards method, and is hidden when that
    /// reward is missing or its amount is zero.
    /// </summary>
    [SerializeField] private RectTransform m_awardPanelSilverMoney;
    [SerializeField] private RectTransform m_awardPanelGoldenMoney;
    [SerializeField] private RectTransform m_awardPanelBooster;
    /// <summary>
    /// These energy roots display the cost text next to the Again and Next buttons.
    /// </summary>
    [SerializeField] private RectTransform m_enregyRootAgain;
    [SerializeField] private RectTransform m_enregyRootNext;
    /// <summary>
    /// Instantiated once per displayed card. The instance needs a HudCardController in its
    /// children, and the card panel's children are later read back as BattleResultCard.
    /// </summary>
    [SerializeField] private GameObject m_cardPrefab;

    [SerializeField] private RectTransform m_nextButton;
    [SerializeField] private RectTransform m_againButton;
    /// <summary>
    /// Activated only on a win and only when the rewarded-video request has reported success.
    /// </summary>
    [SerializeField] private RectTransform m_videoButton;

    [SerializeField] private RectTransform bigCardRoot;
    [SerializeField] private GameObject bigCardDialogPrefab;
    [SerializeField] private CanvasGroup mainPanel;

    [SerializeField] private UIRechargeDialog rechargeDialog;

    /// <summary>
    /// Instantiated in Start only when the active campaign index equals tutoialCampaignID, the
    /// selected level's index equals tutorialLevelID, and the current match ID is 0.
    /// </summary>
    [SerializeField] private TutorialManager tutorialPrefab;
    [SerializeField] private int tutoialCampaignID;
    [SerializeField] private int tutorialLevelID;

    /// <summary>
    /// Lets OnEnable ignore the call that precedes Start.
    /// </summary>
    private bool m_isInitialized = false;
    private bool m_isWin = false;

    /// <summary>
    /// Tracks whether OnBattleEnd is still registered, so OnDestroy unsubscribes only when needed;
    /// OnBattleEnd itself unsubscribes after the first result.
    /// </summary>
    private bool m_subscribedOnResult = false;
    /// <summary>
    /// True only when the active campaign's runtime type is exactly ChallengeLedderDescriptor. The
    /// GetType comparison rejects subclasses.
    /// </summary>
    private bool ledderMode = false;
    private bool tutorialMode = false;
    /// <summary>
    /// Copied from level.CanReplay in OnEnable. While true, BeginCardEffects never advances to
    /// BeginProgressBarEffect.
    /// </summary>
    private bool repeatableLevel = false;

    private Vector3 mainImgPos;

    /// <summary>
    /// Rebuilt in OnEnable whenever rewards exist, with one Animation per shown award panel in
    /// silver, golden, booster order. BeginTextEffects consumes it through currentRewardEffect.
    /// </summary>
    private List<Animation> RewardEffects;
    private int currentRewardEffect = 0;
    /// <summary>
    /// Index of the next card BeginCardEffects will open. It only grows, so each card opens once.
    /// </summary>
    private int currentCardEffect = 0;

    private GameObject tutorial;

    private UILibraryShowBigCard bigCardDialog = null;

    /// <summary>
    /// Set by the rewarded-video request callback. It stays false in tutorial mode because no
    /// request is made there.
    /// </summary>
    private bool rewardedVideoReady = false;
    private bool openingFinished = false;

    /// <summary>
    /// Holds the level between CheckDeckStatusAndStartLevel showing its deck prompt and
    /// OnMessageBoxResult starting it. OnEnable and OnNext declare locals with the same name that
    /// do not touch this field.
    /// </summary>
    private LevelDescriptor nextLevel;

    public bool OpeningFinished
    {
        get { return openingFinished; }
    }

    /// <summary>
    /// Reads the active campaign to decide ladder and tutorial modes, prepares the big-card dialog
    /// and the optional tutorial, hides itself, and registers for the battle result and button
    /// events.
    /// </summary>
    void Start()
    {
        LevelSequenceDescriptor campaign = CampaignsController.Instance.getActiveCampaign();

        if (campaign.GetType() == typeof (ChallengeLedderDescriptor))
            ledderMode = true;

        // Tutorial mode is detected by the campaign GameObject's name, not by its type.
        tutorialMode = campaign.gameObject.name == "Campaign_Tutorial";

        // Created once and reused by every ClickOnCard call.
        bigCardDialog = UIUtils.CreateUIElementFromPrefab(bigCardDialogPrefab, bigCardRoot.gameObject, string.Empty)
            .GetComponent<UILibraryShowBigCard>();

        int idx = CampaignsController.Instance.GetCampaignIndexByPrefabName(campaign.name);

        if (idx == tutoialCampaignID && campaign.levels.IndexOf(campaign.getSelectedLevel()) == tutorialLevelID &&
            campaign.getSelectedLevel().getCurrentMatch().ID == 0)
        {
            // Kept inactive here; onWindowReady enables it only after a win.
            tutorial = GameObject.Instantiate(tutorialPrefab.gameObject);
            tutorial.SetActive(false);
        }

        // Hiding here means the next activation, from OnBattleEnd, runs the full OnEnable setup
        // because the init flag was already consumed.
        gameObject.SetActive(false);

        BattleControllers.GameEndObserver.Subscribe(OnBattleEnd);
        m_subscribedOnResult = true;

        // These handlers stay registered for the component's lifetime and are removed only in
        // OnDestroy.
        EventManager.Subsribe(GlobalEvents.BattleResultAgain, this.OnAgain);
        EventManager.Subsribe(GlobalEvents.BattleResultOk, this.OnOk);
        EventManager.Subsribe(GlobalEvents.BattleResultNext, this.OnNext);
        EventManager.Subsribe(GlobalEvents.UIShowMainMenuWithDeckEditor, this.DeckEditor);

        // Without this request rewardedVideoReady stays false, so the video button is never shown
        // in tutorial mode.
        if (!tutorialMode)
            AdsManager.Instance.RequestRewardedVideo(OnVideoRequestEnd);
    }

    /// <summary>
    /// Raised when OnMessageBoxResult receives button 2. It loads MainScreen, passing
    /// "OpenDeckEditor" as the third argument.
    /// </summary>
    private void DeckEditor(object param)
    {
        GlobalControllers.Instance.LevelLoadController.LoadLevel("MainScreen", string.Empty, "OpenDeckEditor");
    }

    void OnDestroy()
    {
        // Skips the observer when BattleControllers is gone or OnBattleEnd has already
        // unsubscribed.
        if (m_subscribedOnResult &&
            BattleControllers.IsInited())
        {
            BattleControllers.GameEndObserver.UnSubscribe(OnBattleEnd);
        }

        EventManager.Unsubsribe(GlobalEvents.BattleResultAgain, this.OnAgain);
        EventManager.Unsubsribe(GlobalEvents.BattleResultOk, this.OnOk);
        EventManager.Unsubsribe(GlobalEvents.BattleResultNext, this.OnNext);
        EventManager.Unsubsribe(GlobalEvents.UIShowMainMenuWithDeckEditor, this.DeckEditor);
    }

    void OnBattleEnd(bool isWin)
    {
        // Must be set before SetActive(true), because Unity runs OnEnable synchronously inside
        // that call and OnEnable reads m_isWin.
        m_isWin = isWin;

        gameObject.SetActive(true);

        // One-shot: after the first result the dialog no longer reacts to further game-end
        // notifications.
        BattleControllers.GameEndObserver.UnSubscribe(OnBattleEnd);
        m_subscribedOnResult = false;
    }

    private void OnVideoRequestEnd(bool result)
    {
        rewardedVideoReady = result;
        Debug.Log("Fyber rewarded video " + result);
    }

    public void OnX2Press()
    {
        // Disabled before anything else, so the button can be used only once per dialog, whether
        // or not a video plays.
        var but = m_videoButton.GetComponent<Button>();
        but.interactable = false;

        if (rewardedVideoReady)
        {
            AdsManager.Instance.ShowRewardedVideo(onVideoShown);
        }
        else
        {
            GlobalControllers.Instance.PersistentGUIController.ShowMessageBox("no video", 1, null, true, null);
        }
    }

    /// <summary>
    /// After a successful video, grants an extra reward from the current match's win or loss list.
    /// Money takes priority over a random card, and a failed video only shows an error box.
    /// </summary>
    private void onVideoShown(bool result)
    {
        
        Debug.Log("Fyber rewarded video shown " + result);

        if (result)
        {
            List<RewardBase> rewards = null;
            
            if (m_isWin)
                rewards = CampaignsController.Instance.getActiveCampaign().getSelectedLevel().getCurrentMatch().rewards;
            else
                rewards = CampaignsController.Instance.getActiveCampaign().getSelectedLevel().getCurrentMatch().loseRewards;

            RewardMoney money = null;
            RewardCard card = null;

            // The whole list is scanned without breaking, so if several entries share a type, the
            // last RewardMoney and the last RewardCard are the ones used.
            foreach (var reward in rewards)
            {
                if (reward as RewardMoney != null)
                    money = reward as RewardMoney;
                if (reward as RewardCard != null)
                    card = reward as RewardCard;
            }

            if (money != null && money.Amount > 0)
            {
                // The panel text shows double the reward amount (50 becomes "100"), and Apply is
                // called on the same reward object here.
                UIUtils.SetTextOnChild(m_awardPanelSilverMoney.transform, (money.Amount*2).ToString());
                money.Apply();
                GlobalControllers.Instance.PersistentGUIController.ShowMessageBox("ID_REWARDED_VIDEO_OK_WIN_MONEY", 1, null, true, null);
            }
            else if (card != null && card.RandomCard)
            {
                // Only random-card rewards get a bonus card. Fixed card lists fall through without
                // any bonus.
                var cardGO = Instantiate(m_cardPrefab.gameObject);
                var cardCtrl = cardGO.GetComponentInChildren<HudCardController>();

                card.Apply();

                // RandomCardID is read after Apply, so the card shown is whatever ID the reward
                // holds once applied.
                var cardDesc = CardDescriptionsController.GetCardDescriptionById(card.RandomCardID);
                cardCtrl.SetCard(cardDesc);

                cardGO.transform.SetParent(m_cardsPanel.transform);
                cardGO.transform.localScale = Vector3.one;

                // When the box closes, the first BattleResultCard in the panel that is not yet
                // opened is opened. The search stops at that card.
                GlobalControllers.Instance.PersistentGUIController.ShowMessageBox("ID_REWARDED_VIDEO_OK_WIN_CARD", 1, (x) =>
                {
                    var cards = m_cardsPanel.GetComponentsInChildren<BattleResultCard>();

                    foreach (var cardCnl in cards)
                    {
                        if (!cardCnl.IsOpened())
                        {
                            cardCnl.Open();
                            break;
                        }
                    }
                }, true, null);
            }
        }
        else
        {
            GlobalControllers.Instance.PersistentGUIController.ShowMessageBox("ID_REWARDED_VIDEO_ERROR", 1, null, true, null);
        }
    }

    /// <summary>
    /// The interstitial ad is shown only when the request succeeded; a failed request does nothing.
    /// </summary>
    private void OnAdRequestEnd(bool result)
    {
        if (result)
        {
            AdsManager.Instance.ShowAd(OnAdShowEnd);
        }
    }

    private void OnAdShowEnd(bool result)
    {
    }

    void OnEnable()
    {
        // This code executes only once on start
        if (!m_isInitialized)
        {
            m_isInitialized = true;
            return;
        }

        // Ladder mode hides the Again button and both energy roots up front. The ladder branch
        // further down re-enables Again after a loss.
        if (ledderMode)
        {
            m_againButton.gameObject.SetActive(false);
            m_enregyRootNext.gameObject.SetActive(false);
            m_enregyRootAgain.gameObject.SetActive(false);
        }

        LevelDescriptor level = CampaignsController.Instance.getActiveCampaign().getSelectedLevel();

        m_levelName.TextID = level.Title;

        // Enumerating a Transform yields its children, so this hides every sibling that has a
        // Graphic. It keeps this dialog and any sibling that carries a RenderTargetController.
        foreach (var obj in this.transform.parent)
        {
            if (((Transform) obj != transform) && ((Transform) obj).GetComponent<Graphic>() != null &&
                ((Transform) obj).GetComponent<RenderTargetController>() ==
                null)
            {
                ((Transform) obj).gameObject.SetActive(false);
            }
        }

        List<RewardBase> rewards = null;
        // Music fades out over 2 seconds before the win or lose sound plays.
        AudioController.StopMusic(2.0f);
        if (m_isWin)
        {
            AdShowingTimersController tController = AdShowingTimersController.Instance;

            // An interstitial is requested only on wins, and only when the "BattleWin" counter
            // tick returns true.
            if (tController && tController.CounterTick("BattleWin"))
            {
                AdsManager.Instance.RequestAd(OnAdRequestEnd);
            }

            m_videoButton.gameObject.SetActive(rewardedVideoReady);
            // The outcome image takes the name "AnimImage", so anything addressing the object by
            // that name gets the win or loss image.
            m_victoryImage.gameObject.name = "AnimImage";

            rewards = CampaignsController.Instance.getActiveCampaign().getSelectedLevel().getCurrentMatch().rewards;

            AudioController.Play("Win");
        }
        else
        {
            m_videoButton.gameObject.SetActive(false);
            m_defaetImage.gameObject.name = "AnimImage";

            rewards = CampaignsController.Instance.getActiveCampaign().getSelectedLevel().getCurrentMatch().loseRewards;

            AudioController.Play("Lose");
        }

        GetComponent<Animation>().Play(m_isWin ? "BattleResultOpening" : "BattleResultOpening");

        // A null reward list hides the card list and all three award panels instead.
        if (rewards != null)
        {
            RewardEffects = new List<Animation>();

            bool awardsActive = false;

            // The Show call sits on the left of || so it always runs. Written the other way round,
            // an earlier true would short-circuit and leave later panels unfilled.
            awardsActive = ShowSilverMoneyRewards(rewards) || awardsActive;
            awardsActive = ShowGoldenMoneyRewards(rewards) || awardsActive;

            if (ledderMode)
            {
                // The cast cannot yield null here, because ledderMode is set only for that exact
                // type.
                bool hideSpesialRewards =
                    (CampaignsController.Instance.getActiveCampaign() as ChallengeLedderDescriptor).hideSpesialRewards;

                if (hideSpesialRewards)
                    m_awardPanelBooster.gameObject.SetActive(false);
                else
                    awardsActive = ShowBoosterRewards(rewards) || awardsActive;
            }
            else
                awardsActive = ShowBoosterRewards(rewards) || awardsActive;

            // The awards panel disappears only when none of silver, golden or booster was shown.
            if (!awardsActive)
                m_awardsPanel.gameObject.SetActive(false);

            bool cardsActive = false;

            cardsActive = ShowCardRewards(rewards) || cardsActive;

            // With no card shown, the dummy panel replaces the card list.
            if (!cardsActive)
            {
                m_cardsDummyPanel.gameObject.SetActive(true);
                m_cardListRoot.gameObject.SetActive(false);
            }
        }
        else
        {
            m_cardListRoot.gameObject.SetActive(false);
            m_awardPanelSilverMoney.gameObject.SetActive(false);
            m_awardPanelGoldenMoney.gameObject.SetActive(false);
            m_awardPanelBooster.gameObject.SetActive(false);
        }

        m_levelProgress.SetLevelInfo(level, m_isWin, m_isWin, true);

        repeatableLevel = level.CanReplay;

        LevelMatch repeatableMatch = level.GetNextMatch();

        // Stays "---" when the level has no next match. The regular-campaign branch below may
        // overwrite this text.
        string cost = "---";
        if (repeatableMatch != null)
            cost = repeatableMatch.Cost.ToString();

        UIUtils.SetTextOnChild(m_enregyRootAgain.transform, cost);

        if (ledderMode)
        {
            if (level != null)
            {
                LevelMatch currentMatch = level.getCurrentMatch();
                int matchCount = level.GetMatchesCount();

                // The Next button appears in ladder mode only after a win on a match that is not
                // the last. For example, with 3 matches, match ID 1 shows Next (1 < 2) but match
                // ID 2 hides it.
                if (currentMatch.ID < matchCount - 1 && m_isWin)
                {
                    m_nextButton.gameObject.SetActive(true);
                }
                else
                {
                    m_nextButton.gameObject.SetActive(false);
                }

                if (m_isWin)
                {
                    m_againButton.gameObject.SetActive(false);
                }
                else
                {
                    m_againButton.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            LevelDescriptor nextLevel = CampaignsController.Instance.getActiveCampaign().getNextLevel();

            if (nextLevel == null || !m_isWin)
            {
                m_enregyRootNext.gameObject.SetActive(false);
                m_nextButton.gameObject.SetActive(false);
            }
            else
            {
                // selectMatch is called on the next level only to read its current match and cost
                // for the Next button. It changes that level's selected match as a side effect.
                nextLevel.selectMatch();
                LevelMatch nextLevelMatch = nextLevel.getCurrentMatch();
                if (nextLevelMatch == null)
                {
                    m_enregyRootNext.gameObject.SetActive(false);
                    m_nextButton.gameObject.SetActive(false);
                }
                else
                {
                    m_enregyRootNext.gameObject.SetActive(true);
                    UIUtils.SetTextOnChild(m_enregyRootNext.transform, nextLevelMatch.Cost.ToString());
                    m_nextButton.gameObject.SetActive(true);
                }
            }

            if (level != null)
            {
                LevelMatch nextMatch = level.GetNextMatch();
                // Replay priority: a repeatable level shows the current match cost; otherwise the
                // next match's cost is shown; with neither, Again is hidden.
                if (repeatableLevel)
                {
                    m_enregyRootAgain.gameObject.SetActive(true);
                    m_againButton.gameObject.SetActive(true);
                    UIUtils.SetTextOnChild(m_enregyRootAgain.transform,
                        level.getCurrentMatch().Cost.ToString());
                }
                else if (nextMatch != null)
                {
                    m_enregyRootAgain.gameObject.SetActive(true);
                    m_againButton.gameObject.SetActive(true);
                    UIUtils.SetTextOnChild(m_enregyRootAgain.transform, nextMatch.Cost.ToString());
                }
                else
                {
                    m_enregyRootAgain.gameObject.SetActive(false);
                    m_againButton.gameObject.SetActive(false);
                }
            }
        }

        // Tutorial mode overrides every earlier button decision and hides both actions and their
        // costs.
        if (tutorialMode)
        {
            m_enregyRootNext.gameObject.SetActive(false);
            m_nextButton.gameObject.SetActive(false);
            m_enregyRootAgain.gameObject.SetActive(false);
            m_againButton.gameObject.SetActive(false);
        }

        if (m_isWin)
        {
            Utils.Rate.SimpleRateController.Instance.ShowRateMe();
        }
    }

    /// <summary>
    /// The first RewardMoney found decides the outcome. A positive amount fills and shows the panel
    /// and returns true; a zero or negative amount breaks out, hides the panel and returns false.
    /// </summary>
    private bool ShowSilverMoneyRewards(List<RewardBase> rewards)
    {
        // Silver money rewards
        foreach (RewardBase rb in rewards)
        {
            RewardMoney rewardMoney = rb as RewardMoney;
            if (rewardMoney != null)
            {
                if (rewardMoney.Amount > 0)
                {
                    // The Animation on the object returned by SetTextOnChild is queued for
                    // BeginTextEffects.
                    RewardEffects.Add(
                        UIUtils.SetTextOnChild(m_awardPanelSilverMoney.transform, rewardMoney.Amount.ToString())
                            .GetComponent<Animation>());
                    Text[] textsInPanel = m_awardPanelSilverMoney.GetComponentsInChildren<Text>();
                    foreach (Text textOnPanel in textsInPanel)
                    {
                        // Texts are made fully transparent, so the amount stays invisible until
                        // its queued effect plays.
                        textOnPanel.color = Color.clear;
                        textOnPanel.text = rewardMoney.Amount.ToString();
                    }

                    m_awardPanelSilverMoney.gameObject.SetActive(true);

                    return true;
                }

                break;
            }
        }

        // Silver money has not been found in rewards list - no need for display
        m_awardPanelSilverMoney.gameObject.SetActive(false);

        return false;
    }

    /// <summary>
    /// Same rules as the silver version, applied to the first RewardGoldenMoney entry.
    /// </summary>
    private bool ShowGoldenMoneyRewards(List<RewardBase> rewards)
    {
        // Golden money rewards
        foreach (RewardBase rb in rewards)
        {
            RewardGoldenMoney rewardMoney = rb as RewardGoldenMoney;
            if (rewardMoney != null)
            {
                if (rewardMoney.Amount > 0)
                {
                    RewardEffects.Add(
                        UIUtils.SetTextOnChild(m_awardPanelGoldenMoney.transform, rewardMoney.Amount.ToString())
                            .GetComponent<Animation>());
                    Text[] textsInPanel = m_awardPanelGoldenMoney.GetComponentsInChildren<Text>();
                    foreach (Text textOnPanel in textsInPanel)
                    {
                        textOnPanel.color = Color.clear;
                        textOnPanel.text = rewardMoney.Amount.ToString();
                    }

                    m_awardPanelGoldenMoney.gameObject.SetActive(true);

                    return true;
                }

                break;
            }
        }

        // Golden money has not been found in rewards list - no need for display
        m_awardPanelGoldenMoney.gameObject.SetActive(false);

        return false;
    }

    /// <summary>
    /// Same rules, applied to the first RewardBooster, using Count instead of Amount.
    /// </summary>
    private bool ShowBoosterRewards(List<RewardBase> rewards)
    {
        foreach (RewardBase rb in rewards)
        {
            RewardBooster rewardBooster = rb as RewardBooster;
            if (rewardBooster != null)
            {
                if (rewardBooster.Count > 0)
                {
                    RewardEffects.Add(
                        UIUtils.SetTextOnChild(m_awardPanelBooster.transform, rewardBooster.Count.ToString())
                            .GetComponent<Animation>());
                    Text[] textsInPanel = m_awardPanelBooster.GetComponentsInChildren<Text>();
                    foreach (Text textOnPanel in textsInPanel)
                    {
                        textOnPanel.color = Color.clear;
                        textOnPanel.text = rewardBooster.Count.ToString();
                    }

                    m_awardPanelBooster.gameObject.SetActive(true);

                    return true;
                }

                break;
            }
        }

        // Booster has not been found in rewards list - no need for display
        m_awardPanelBooster.gameObject.SetActive(false);

        return false;
    }

    /// <summary>
    /// Rebuilds the card panel from every RewardCard entry: one card for a random reward, or one
    /// card per ID otherwise. Returns true if at least one card was created.
    /// </summary>
    private bool ShowCardRewards(List<RewardBase> rewards)
    {
        while (m_cardsPanel.transform.GetChildCount() != 0)
        {
            // DestroyImmediate is needed because it removes the child at once, so the child count
            // drops each pass. A deferred destroy would keep the count unchanged and the loop
            // would never end.
            DestroyImmediate(m_cardsPanel.transform.GetChild(0).gameObject);
        }

        bool cardsActive = false;
        foreach (RewardBase rb in rewards)
        {
            RewardCard cards = rb as RewardCard;
            if (cards != null)
            {
                if (cards.RandomCard)
                {
                    GameObject cardGo = GameObject.Instantiate(m_cardPrefab.gameObject);
                    HudCardController cardCtrl = cardGo.GetComponentInChildren<HudCardController>();
                    CardDescription cardDesc = CardDescriptionsController.GetCardDescriptionById(cards.RandomCardID);
                    cardCtrl.SetCard(cardDesc);
                    cardGo.transform.SetParent(m_cardsPanel.transform);
                    cardGo.transform.localPosition = Vector3.zero;
                    cardGo.transform.localScale = Vector3.one;
                    cardsActive = true;
                }
                else
                {
                    foreach (string cardId in cards.CardIDs)
                    {
                        GameObject cardGo = GameObject.Instantiate(m_cardPrefab.gameObject);

                        HudCardController cardCtrl = cardGo.GetComponentInChildren<HudCardController>();
                        // Only fixed-ID cards are switched to undrag mode; the random card is left
                        // as created.
                        cardCtrl.SetUndragMode();
                        CardDescription cardDesc = CardDescriptionsController.GetCardDescriptionById(cardId);
                        cardCtrl.SetCard(cardDesc);
                        cardGo.transform.SetParent(m_cardsPanel.transform);
                        cardGo.transform.localScale = Vector3.one;
                        cardGo.transform.localPosition = Vector3.zero;
                        cardsActive = true;
                    }
                }

                // Runs once per RewardCard entry. It resets the scroll to the left edge and
                // re-initialises snapping over the current BattleResultCard children.
                m_cardsPanel.parent.GetComponent<ScrollRect>().horizontalNormalizedPosition = 0;
                m_cardsPanel.parent.GetComponent<ScrollRectSnap>().Init<BattleResultCard>();
            }
        }

        return cardsActive;
    }

    /// <summary>
    /// Saves, then picks the next scene. Unopened boosters lead to BoosterScreen, with the scene to
    /// return to passed as an argument; otherwise the dialog goes to the ladder scene, the main
    /// screen for the tutorial, or the world map.
    /// </summary>
    private void OnOk(object param)
    {
        SaveProgress();

        HCPlayerprofileBooster boosterComponent = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerprofileBooster>();

        if (boosterComponent != null && boosterComponent.GetUnopenedBoostersCnt() > 0)
        {
            if (ledderMode)
                GlobalControllers.Instance.LevelLoadController.LoadLevel("BoosterScreen", string.Empty, "LedderScene");
            else
                GlobalControllers.Instance.LevelLoadController.LoadLevel("BoosterScreen", string.Empty, "WorldMap");
        }
        else
        {
            if (ledderMode)
                GlobalControllers.Instance.LevelLoadController.LoadLevel("LedderScene", string.Empty, string.Empty);
            else if (tutorialMode)
                GlobalControllers.Instance.LevelLoadController.LoadLevel("MainScreen", string.Empty, string.Empty);
            else
                GlobalControllers.Instance.LevelLoadController.LoadLevel("WorldMap", string.Empty, string.Empty);
        }
    }


    /// <summary>
    /// Starts the level's current match if the player can pay. A null level or a missing match does
    /// nothing. Ladder mode needs at least one attempt; other modes need enough energy.
    /// </summary>
    private void TryStartLevel(LevelDescriptor selectedLevel)
    {
        var profileMoney = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileMoney>();
        int curEnergy = profileMoney.GetMoney(Money.InternalType.Energy);
        int curAttempt = profileMoney.GetMoney(Money.InternalType.LedderAttempt);

        if (selectedLevel != null)
        {
            selectedLevel.selectMatch();
            LevelMatch nextMatch = selectedLevel.getCurrentMatch();

            if (nextMatch != null)
            {
                if (ledderMode)
                {
                    if (curAttempt > 0)
                        CampaignsController.Instance.getActiveCampaign().StartSelectedLevel(false);
                    else
                    {
                        Dictionary<string, object> param = new Dictionary<string, object>();
                        param.Add("%cost%", GameOptions.GetInstance().refillLAttemptConst);

                        
                            // The dialog is hidden and stops catching clicks while the attempts
                            // dialog is up. OnAttemtsFinished restores it.
                            CanvasGroup cg = GetComponent<CanvasGroup>();
                            cg.alpha = 0;
                            cg.blocksRaycasts = false;

                            if (m_isWin)
                                m_victoryImage.material.SetFloat("_Alpha", 0);
                            else
                                m_defaetImage.material.SetFloat("_Alpha", 0);

                        // A one-shot subscription: the handler removes itself on its first call.
                        EventManager.Subsribe(GlobalEvents.AttemtsFinished, OnAttemtsFinished);

                            EventManager.SendEvent(GlobalEvents.UIShowAttemtsDialog);
                    }
                }
                else if (nextMatch.Cost > curEnergy)
                {
                    //hiding current HUD dialog when recharge is shown
                        CanvasGroup cg = GetComponent<CanvasGroup>();
                        cg.alpha = 0;
                        cg.blocksRaycasts = false;

                        if (m_isWin)
                            m_victoryImage.material.SetFloat("_Alpha", 0);
                        else
                            m_defaetImage.material.SetFloat("_Alpha", 0);

                    // A one-shot subscription: OnRechargeFinished removes itself before restoring
                    // the dialog.
                    EventManager.Subsribe(GlobalEvents.RechargeFinished, OnRechargeFinished);

                        EventManager.SendEvent(GlobalEvents.UIShowRechargeDialog);
                }
                else
                {
                    // The level is selected by name before starting, because StartSelectedLevel
                    // works on the campaign's selected level.
                    CampaignsController.Instance.getActiveCampaign().selectLevel(selectedLevel.name);
                    CampaignsController.Instance.getActiveCampaign().StartSelectedLevel(false);
                }
            }
        }
    }

    /// <summary>
    /// Reverses the hiding done in TryStartLevel's ladder branch. It does not retry the start.
    /// </summary>
    private void OnAttemtsFinished(object param)
    {
        EventManager.Unsubsribe(GlobalEvents.AttemtsFinished, OnAttemtsFinished);

        CanvasGroup cg = GetComponent<CanvasGroup>();
        cg.alpha = 1;
        cg.blocksRaycasts = true;

        if (m_isWin)
            m_victoryImage.material.SetFloat("_Alpha", 1);
        else
            m_defaetImage.material.SetFloat("_Alpha", 1);
    }

    /// <summary>
    /// Reverses the hiding done for the recharge dialog. The player must press a button again to
    /// start.
    /// </summary>
    private void OnRechargeFinished(object param)
    {
        EventManager.Unsubsribe(GlobalEvents.RechargeFinished, OnRechargeFinished);

        CanvasGroup cg = GetComponent<CanvasGroup>();
        cg.alpha = 1;
        cg.blocksRaycasts = true;

        if (m_isWin)
            m_victoryImage.material.SetFloat("_Alpha", 1);
        else
            m_defaetImage.material.SetFloat("_Alpha", 1);
    }

    /// <summary>
    /// Replays the currently selected level, after the deck check.
    /// </summary>
    private void OnAgain(object param)
    {
        SaveProgress();

        LevelDescriptor curLevel = CampaignsController.Instance.getActiveCampaign().getSelectedLevel();

        CheckDeckStatusAndStartLevel(curLevel);

    }

    /// <summary>
    /// Ladder mode continues with the selected level, which plays its next match; other campaigns
    /// move on to the next level.
    /// </summary>
    private void OnNext(object param)
    {
        SaveProgress();

        LevelDescriptor nextLevel;
        if (ledderMode)
            nextLevel = CampaignsController.Instance.getActiveCampaign().getSelectedLevel();
        else
            nextLevel = CampaignsController.Instance.getActiveCampaign().getNextLevel();

        CheckDeckStatusAndStartLevel(nextLevel);
    }

    /// <summary>
    /// Button 2 opens the deck editor and button 1 starts the stored level anyway. Any other button
    /// just leaves the dialog as it is.
    /// </summary>
    private void OnMessageBoxResult(int btnId)
    {
        if (btnId == 2)
        {
            EventManager.SendEvent(GlobalEvents.UIShowMainMenuWithDeckEditor);
        }
        else if (btnId == 1)
        {
            TryStartLevel(nextLevel);
        }
    }

    /// <summary>
    /// If cardsInDeck were 20, a deck of 18 with any library cards above zero shows a prompt
    /// instead of starting. An empty library skips the prompt even when the deck is short.
    /// </summary>
    private void CheckDeckStatusAndStartLevel(LevelDescriptor level)
    {
        var cardsProfile = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCards>();

        var deck = cardsProfile.GetFilteredDeck();
        List<string> libraryCards = cardsProfile.GetFilteredCardLibraryAboveZero();

        if (deck.Count < ApplicationSettings.cardsInDeck && libraryCards.Count > 0)
        {
            // Stored in the field so that OnMessageBoxResult can start the same level later.
            nextLevel = level;
            GlobalControllers.Instance.PersistentGUIController.ShowMessageBox("ID_DECK_IS_NOT_FULL_OPEN_REQUEST",
                8 | 16 | 32, OnMessageBoxResult, true, null);
        }
        else
        {
            TryStartLevel(level);
        }
    }

    /// <summary>
    /// Called before every scene change or level start, so profile changes are stored before
    /// leaving.
    /// </summary>
    private void SaveProgress()
    {
        HCPlayerProfile.Instance.Store();
    }

    public void ClickOnCard(Vector3 coord, string CardId)
    {
        if (bigCardDialog != null)
        {
            bigCardDialog.ShowDialog(coord, CardId);
        }
    }

    /// <summary>
    /// The tutorial exists only under the conditions checked in Start, and it is shown only after a
    /// win.
    /// </summary>
    public void onWindowReady()
    {
        if (tutorial != null &&
            m_isWin
            )
        {
            tutorial.SetActive(true);
        }
    }

    public void BeginMoveMainImage()
    {
        if (m_isWin)
        {
            // Passing true keeps the image's world position on reparenting, so the tween over
            // 0.416 seconds slides it from where it was to the panel's origin.
            m_victoryImage.transform.SetParent(mainImagesPanel, true);
            LeanTween.move(m_victoryImage.transform as RectTransform, Vector3.zero, 0.416f);
        }
        else
        {
            m_defaetImage.transform.SetParent(mainImagesPanel, true);
            LeanTween.move(m_defaetImage.transform as RectTransform, Vector3.zero, 0.416f);
        }
    }

    /// <summary>
    /// Plays the next queued reward fade-in per call. When none remain, including when
    /// RewardEffects was never built, it moves on to the card effects.
    /// </summary>
    public void BeginTextEffects()
    {
        mainPanel.blocksRaycasts = true;

        if (RewardEffects != null && currentRewardEffect < RewardEffects.Count)
        {
            RewardEffects[currentRewardEffect].Play("CoolTextFadeIn");
            currentRewardEffect++;
        }
        else
        {
            BeginCardEffects();
        }
    }

    /// <summary>
    /// Opens one card per call. Once the third card is opened (currentCardEffect becomes 3), this
    /// call and every later one also scroll right.
    /// </summary>
    public void BeginCardEffects()
    {
        var cards = m_cardsPanel.GetComponentsInChildren<BattleResultCard>();
        
        if (cards != null && currentCardEffect < cards.Length)
        {
            cards[currentCardEffect].Open();
            currentCardEffect++;
            if (currentCardEffect > 2)
            {
                m_cardsPanel.parent.GetComponent<ScrollRectSnap>().ScrollRight(0.8f);
            }
        }
        else if (!repeatableLevel)
        {
            // When the cards run out, a repeatable level stops here, so the progress animation
            // never starts and openingFinished stays false.
            BeginProgressBarEffect();
        }
    }

    /// <summary>
    /// Marks the opening as finished and makes the card list clickable if it is visible. The
    /// progress animation plays only after a win.
    /// </summary>
    public void BeginProgressBarEffect()
    {
        openingFinished = true;

        if (m_cardListRoot.gameObject.activeSelf)
        {
            var cgr = m_cardListRoot.GetComponent<CanvasGroup>();
            cgr.interactable = true;
            cgr.blocksRaycasts = true;
        }

        if (m_isWin)
            m_levelProgress.StartAnimation();
    }
}
