/*
 * Event identifiers for the HUD, the deck and library editors, the pause and level menus, battle
 * results and UI screens. The values fall in three blocks: sequential from zero, UI screen
 * requests from 8192, and later notifications from 16384, so a value's numeric range tells which
 * block it belongs to.
 */
using UnityEngine;

public enum GlobalEvents
{
    /// <summary>
    /// NoEvent is zero, so a default-initialized GlobalEvents equals NoEvent, and None is an alias
    /// with that same value.
    /// </summary>
    NoEvent = 0,
    None = NoEvent,

    RegisterWidgetRectSupplier,
    UpdateWidgetRectSupplier,
    DeleteWidgetRectSupplier,

    HudCardDropped,
    HudHistoryCardSelected,
    HudModifierIconSelected,
    HudSelectCard,
    HudUnselectCard,

    HudCardBeginDrag,
    HudCardEndDrag,
    HudCardDoubleClick,
    HudHistoryCardDoubleClick,

    PauseMenuRestart,
    PauseMenuOptions,
    PauseMenuExit,

    DeckEditorOnOK,

    LevelInfoOnStart,
    LevelInfoOnCancel,
    LevelInfoPrevLevel,
    LevelInfoNextLevel,

    DeckEditorDropOnDeck,
    DeckEditorDropOnLib,
    DeckEditorAutoDeck,
    DeckEditorShowFilters,

    LevelInfoShowRewardCards,

    BattleResultOk,
    BattleResultAgain,
    BattleResultNext,

    DeckEditorClearDeck,
    DeckEditorBeforeCardDrag,
    DeckEditorCardTap,
    DeckEditorSellCardCancel,
    DeckEditorSellCardConfirm,
    DeckEditorSellCard,
    DeckEditorFilterDialogClose,
         
    ShowNotEmplemented,

    LibEditorSellCard,
    LibEditorBuyCard,
    DeckEditorBuyCard,
    LibEditorBeforeCardDrag,
    LibEditorCardTap,

    DeckCardsChanged,

    MoneyErrorActivate,
    MoneyErrorDeactivate,

    PhaseErrorActivate,
    PhaseErrorDeactivate,

    CardUseAnimationFinished,

    PauseMenuTasks,
    PauseMenuHelp,

    DeckEditorAfterCardDrag,

    ShowOptionsMenu,
    CloseOptionsMenu,

    SetLedderCardRevard,

    ShowCancelUseCardButton,
    HudCardDrag,

    /// <summary>
    /// The explicit value restarts the numbering here: UIShowMainMenu is 8193, UIShowWorldMap is
    /// 8194, and so on, one apart; the block above stays far below 8192.
    /// </summary>
    UIShowScreens = 8192,
    UIShowMainMenu,
    UIShowWorldMap,
    UIShowLevelInfo,
    UIShowDeckEditor,
    UIShowShop,
    UIShowCardLib,
    UIShowHighscores,
    UIShowLedderScreen,
    UIShowRechargeDialog,
    UIShowAttemtsDialog,
    UIShowMainMenuWithDeckEditor,
    UIShowMainMenuWithShop,
    UIShowBuyCurrencyDialog,
    UIShowEnergyStartDialog,
    UIShowAttempsStartDialog,
    UIShowBuyAttempsDialog,
    UIShowSDKMoreGamesDialog,
    UIShowSDKNewsDialog,
    UIShowFullscreenBanner,
    UIShowRateDialog,
    UIShowAchievementsWindow,
    UIShowWaitScreen,
    UIHideWaitScreen,

    /// <summary>
    /// The numbering restarts again, with PerfomanceCheckPassed at 16385; 16384 is 2 × 8192, which
    /// keeps this block well clear of the short UI screen block.
    /// </summary>
    UIEventsEnd = 16384,
    PerfomanceCheckPassed,
    PerfomanceCheckFailed,
    PerfomanceCheckBegin,
    BuyCurrencyPackFinished,
    ShowAttempsFinished,
    RechargeFinished,
    AttemtsFinished,
    BuyAttempsFinished,
    NewOfferInShop,

    OnShowUIElements,
    OnHideUIElements,

    OnRateClicked,
    OnRateAfterMission,
    OnRateAfterPurchase,
    OnRateAfterRareCard,

    UIAchievementClick,
    UIUpdateAchievementWindow,

    AnyProductPurchased
}
