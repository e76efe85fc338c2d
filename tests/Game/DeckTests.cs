/*
 * Builds the deck editor, card library and main-screen deck strip out of GameObjects made in code
 * and checks how they behave under xUnit. Kit makes each prefab, card widget and the persistent
 * message box, filling private fields through SceneData's Set before a component wakes. Each
 * DeckTests case first calls Start, which seeds the profile and reloads the card descriptions, and
 * then builds the widget under test. It drives the widget through EventManager events, direct
 * method calls and pointer events. Host.Frame advances the scene wherever a step must settle
 * before the test checks the result.
 */
extern alias game;

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Tests.Game.SceneData;
using Cards = game::HCPlayerProfileCards;
using Editor = game::UIDeckEditorEx;
using Ev = game::GlobalEvents;
using EventManager = game::EventManager;
using HudCard = game::HudCardController;

namespace Tests.Game
{
    /// <summary>What scenes and prefabs hold for the UI tests of areas D-F: prefab assets (never woken),
    /// the card widget, the persistent message box.</summary>
    internal static class Kit
    {
        /// <summary>
        /// Each Prefab call increments this counter, so its resource path is unique: two
        /// Prefab("Card") calls register "kit/1/Card" and "kit/2/Card", and names can repeat across
        /// tests without clashing.
        /// </summary>
        static int serial;

        /// <summary>
        /// Creates a root GameObject and registers it with Host under a resource path; the object
        /// returned is the template handed to fields such as cardPrefab.
        /// </summary>
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            Host.RegisterResource("kit/" + ++serial + "/" + name, go);
            return go;
        }

        /// <summary>
        /// The y offset matters in the drag tests: the deck editor puts its deck cells at y 200 and
        /// its library slots at y -200, and a drop is decided by the nearer card.
        /// </summary>
        public static GameObject Child(GameObject parent, string name, float y = 0)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform);
            go.transform.localPosition = new Vector3(0, y, 0);
            return go;
        }

        /// <summary>A scene component whose fields are set before it wakes.</summary>
        public static T Live<T>(GameObject parent, string name, params (string field, object value)[] fields) where T : Component
        {
            // With no parent the component gets a root GameObject of its own; otherwise it goes on
            // a new child of the parent.
            return SceneData.Add<T>(parent == null ? new GameObject(name) : Child(parent, name), fields);
        }

        public static Text Text(GameObject parent, string name) { return Child(parent, name).AddComponent<Text>(); }

        /// <summary>
        /// Globals calls this only when no LocalizationManager exists yet, so a scene never gets
        /// two of them.
        /// </summary>
        public static void Localization()
        {
            Live<game::TextUtils.LocalizationManager>(null, "Localization", ("localizationFile", SceneData.ShippedLocalization()));
        }

        /// <summary>The card widget prefab (HudCardController with its frames, phase icons and texts).</summary>
        public static GameObject CardPrefab()
        {
            // The card image sits on the root itself, and each frame and phase icon is a child
            // Image.
            var card = Prefab("Card");
            card.AddComponent<RectTransform>();
            // Makes a named child carrying an Image, so each frame and phase-icon field gets its
            // own object.
            Image Img(string n) => Child(card, n).AddComponent<Image>();
            var name = Child(card, "Name");
            // The Name child gets its Text before the TextLocalization that nameText points at.
            name.AddComponent<Text>();
            Set(card.AddComponent<HudCard>(), ("cardImage", card.AddComponent<Image>()), ("frameNovice", Img("Novice")),
                ("frameVeteran", Img("Veteran")), ("frameLeader", Img("Leader")), ("frameElite", Img("Elite")),
                ("imagePhase1", Img("P1")), ("imagePhase2", Img("P2")), ("imagePhase3", Img("P3")),
                ("costText", Text(card, "Cost")), ("nameText", name.AddComponent<game::TextUtils.TextLocalization>()));
            return card;
        }

        public static game::UILibraryShowBigCard BigCardPrefab(GameObject card)
        {
            // The anchor is placed 50 units up, and timeAnimation is kept short at 0.1 so a test
            // can open the big card within a few frames.
            var big = Prefab("BigCard");
            return Set(big.AddComponent<game::UILibraryShowBigCard>(), ("cardPrefab", card), ("cardAnchor", Child(big, "Anchor", 50)),
                ("cardRoot", Child(big, "Root")), ("timeAnimation", 0.1f));
        }

        /// <summary>Card descriptions as the package holds them (id → phase, type), loaded again.</summary>
        public static void Describe(params (string id, int phase, game::CardDescription.Type type)[] cards)
        {
            // Each description is loaded by id and then changed in place (phase, type and an "ID_"
            // name key). Init runs only once, after the loop, so the controller reads all of the
            // edited values.
            foreach (var (id, phase, type) in cards)
            {
                var d = Resources.Load<GameObject>("CardDescriptions/" + id).GetComponent<game::CardDescription>();
                d.phase = phase; d.cardType = type; d.cardNameId = "ID_" + id;
            }
            game::CardDescriptionsController.Init();
        }

        /// <summary>The Game scene's persistent message box and GlobalControllers built afresh on it
        /// (the controllers are a process-wide singleton bound to the first Game scene); the push
        /// notifications they start read the boot scene's ProductsManager.</summary>
        public static game::UIMessageBox Globals()
        {
            // The Game object's NetworkController is added and then switched off at once.
            new GameObject("Game").AddComponent<game::NetworkController>().enabled = false;
            var ui = new GameObject("PersistentUICanvas") { tag = "PersistentGameObject" };
            var box = Child(ui, "UIMessageBox");
            game::TextUtils.TextLocalization Label(GameObject p) { var l = Child(p, "Label"); l.AddComponent<Text>(); return l.AddComponent<game::TextUtils.TextLocalization>(); }
            GameObject Button(string n) { var b = Child(box, n); Label(b); return b; }
            // The box is inactive while its fields are filled. Components added to an inactive
            // object do not wake until it is activated, so UIMessageBox wakes with its text,
            // buttons and shadow already in place.
            box.SetActive(false);
            var mb = Set(box.AddComponent<game::UIMessageBox>(), ("textField", Label(box)), ("tokenMngr", box.AddComponent<game::TextUtils.TextTokenManager>()),
                ("okButton", Button("Ok")), ("cancelButton", Button("Cancel")), ("yesButton", Button("Yes")), ("noButton", Button("No")),
                ("backShadow", box.AddComponent<Image>()));
            box.SetActive(true);
            var wait = Child(ui, "UIWaitScreen");
            Set(wait.AddComponent<game::UIWaitScreen>(), ("m_labelObject", Label(wait).gameObject));
            // These guards stop a second LocalizationManager or ProductsManager from being created
            // when a test already has one.
            if (UnityEngine.Object.FindObjectOfType<game::TextUtils.LocalizationManager>() == null) Localization();
            if (game::ProductsManager.Instance == null) new GameObject("ProductsManager").AddComponent<game::ProductsManager>();
            Host.Frame();
            // Clearing the static _self through reflection makes Init build new controllers on
            // this scene's message box. Without it, the singleton could still point at a box from
            // an earlier test.
            SetStatic(typeof(game::GlobalControllers), "_self", null);
            game::GlobalControllers.Init();
            return mb;
        }
    }

    // Area D: deck editor (UIDeckEditorEx with its filter dialog and the tutorial steps that drive it),
    // card library, main-screen deck strip.
    public class DeckTests
    {
        /// <summary>
        /// Looks up the profile's card part anew on each use, so it always reads the profile from
        /// the current ProfileWorld.Start.
        /// </summary>
        static Cards C => ProfileWorld.Part<Cards>();

        /// <summary>Profile (ProfileWorld) holding owned cards; Tank is phase 2, Buggy phase 1, Arty phase 3
        /// and a strike card.</summary>
        static void Start(params (string id, int count)[] owned)
        {
            ProfileWorld.Start();
            Kit.Localization();
            Kit.Describe(("Tank", 2, game::CardDescription.Type.Command), ("Buggy", 1, game::CardDescription.Type.Command),
                ("Arty", 3, game::CardDescription.Type.Strike));
            // Each (id, count) pair is given to the profile through TakeCard; a count of 0 still
            // passes through, as the library test uses for Buggy.
            foreach (var (id, count) in owned) C.TakeCard(id, count);
        }

        /// <summary>The deck editor as the main screen holds it: deck cells above (y 200), library slots
        /// below (y -200), the dragging card and the filter dialog inside; shown by its event.</summary>
        static Editor NewEditor()
        {
            var card = Kit.CardPrefab();
            var cell = Kit.Prefab("Cell");
            var cellRoot = Kit.Child(cell, "Root");
            // The deck cell's input interceptor is not flagged inLibrary, while the library slot's
            // interceptor below is; this is how one Drag helper serves both kinds of card.
            Set(Kit.Child(cell, "Input").AddComponent<game::UIDEInputInterceptor>(), ("cardRoot", cellRoot));
            Set(cell.AddComponent<game::UIDeckCell>(), ("cardPrefab", card), ("rootCard", cellRoot), ("backImage", cell.AddComponent<Image>()));
            var slot = Kit.Prefab("Slot");
            var slotRoot = Kit.Child(slot, "Root");
            var slotInput = Set(Kit.Child(slot, "Input").AddComponent<game::UIDEInputInterceptor>(), ("inLibrary", true), ("cardRoot", slotRoot));
            Set(slot.AddComponent<game::UIDELibrarySlot>(), ("cardsCountText", Kit.Text(slot, "Count")), ("glowFrame", Kit.Child(slot, "Glow")),
                ("unavailableFrame", Kit.Child(slot, "Unavailable")), ("availableFrame", Kit.Child(slot, "Available")),
                ("noneLeftFrame", Kit.Child(slot, "NoneLeft")), ("rootCardObject", slotRoot), ("cardPrefab", card), ("slotInputController", slotInput));

            var root = new GameObject("DeckEditor");
            // The root stays inactive while its children and fields are set, so the editor and its
            // dialog wake fully wired when it is activated.
            root.SetActive(false);
            root.AddComponent<CanvasScaler>();
            var drag = Kit.Child(root, "Dragging");
            var cart = Set(drag.AddComponent<game::UIDeckDraggingCart>(), ("cardPrefab", card), ("cardRoot", Kit.Child(drag, "Root")), ("marker", Kit.Child(drag, "Marker")));
            var filters = Kit.Child(root, "Filters");
            // Makes four toggles for each filter row, named Phase0–Phase3 and Type0–Type3.
            Toggle[] Toggles(string n) => Enumerable.Range(0, 4).Select(i => Kit.Child(filters, n + i).AddComponent<Toggle>()).ToArray();
            Set(filters.AddComponent<game::UIDeckEditorFiltersDialogEx>(), ("m_showEventToTrack", Ev.DeckEditorShowFilters),
                ("togglePhaseFilters", Toggles("Phase")), ("toggleTypeFilters", Toggles("Type")));
            var editor = Set(root.AddComponent<Editor>(), ("m_showEventToTrack", Ev.UIShowDeckEditor),
                ("deckCellPrefab", cell.GetComponent<game::UIDeckCell>()), ("deckCellsRoot", Kit.Child(root, "Deck", 200)),
                ("deckScrollRect", Kit.Child(root, "DeckScroll").AddComponent<ScrollRect>()),
                ("librarySlotPrefab", slot.GetComponent<game::UIDELibrarySlot>()), ("librarySlotsRoot", Kit.Child(root, "Library", -200)),
                ("libraryScrollRect", Kit.Child(root, "LibraryScroll").AddComponent<ScrollRect>()), ("draggingCard", cart),
                ("cardsInDeckText", Kit.Text(root, "InDeck")), ("sellButton", Kit.Child(root, "Sell")));
            // After being activated and given a frame, the editor has hidden its own root. It
            // stays hidden until its tracked show event arrives, which Open sends.
            root.SetActive(true);
            Host.Frame();
            Assert.False(root.activeSelf);
            return editor;
        }

        static Editor Open()
        {
            var editor = NewEditor();
            // The editor is shown only through its show event, and the frame after it lets the
            // editor fill its deck cells and library slots.
            EventManager.SendEvent(Ev.UIShowDeckEditor);
            Host.Frame();
            Assert.True(editor.gameObject.activeSelf);
            return editor;
        }

        /// <summary>
        /// Single throws unless exactly one slot, counting inactive ones, holds the id. A
        /// duplicated or missing library slot therefore fails the test at once.
        /// </summary>
        static game::UIDELibrarySlot Slot(Editor e, string id) =>
            e.GetComponentsInChildren<game::UIDELibrarySlot>(true).Single(s => s.GetCardId() == id);
        /// <summary>
        /// Cells are indexed in hierarchy order, so Cell(e, 0) is the first card in the deck as the
        /// editor lays it out.
        /// </summary>
        static game::UIDeckCell Cell(Editor e, int i) => e.GetComponentsInChildren<game::UIDeckCell>(true)[i];
        /// <summary>
        /// Reads the slot's private frame field by name and reports whether that frame's GameObject
        /// is active.
        /// </summary>
        static bool Shown(game::UIDELibrarySlot s, string frame) => ((GameObject)Get(s, frame)).activeSelf;

        // What the interceptor receives from the event system: press, a vertical pull past the
        // threshold (which captures the card), release at a point.
        static void Drag(Component slotOrCell, Vector2 to)
        {
            var input = slotOrCell.GetComponentInChildren<game::UIDEInputInterceptor>().gameObject;
            // The drag starts at the card's own world position and pulls 60 units upward.
            // Releasing at (0, -190), for example, is 10 from the library row at -200 and 390 from
            // the deck row at 200, so the library counts as the nearer side.
            var at = (Vector2)slotOrCell.transform.position;
            ExecuteEvents.Execute(input, new PointerEventData(null) { position = at }, ExecuteEvents.beginDragHandler);
            ExecuteEvents.Execute(input, new PointerEventData(null) { position = at + new Vector2(0, 60), delta = new Vector2(0, 60) }, ExecuteEvents.dragHandler);
            // A frame passes between the pull and the release, giving the editor an update while
            // it holds the captured card.
            Host.Frame();
            ExecuteEvents.Execute(input, new PointerEventData(null) { position = to }, ExecuteEvents.endDragHandler);
        }

        // The editor loads the stored deck, double clicks move cards (copies and phase order kept,
        // no more copies than owned), the profile is untouched until OK, which stores it and closes.
        [Fact]
        public void EditorEditsTheDeckInMemoryAndStoresItOnOk()
        {
            // Two Tanks are owned, so the third Tank double click below is refused. Deck order
            // follows phase: Buggy (1), Tank (2), Tank (2), Arty (3).
            Start(("Tank", 2), ("Buggy", 1), ("Arty", 1));
            C.SavePlayerDeck(new List<string> { "Arty" });
            int changed = 0;
            // Counts DeckCardsChanged events, which should fire only once, when OK stores the
            // deck.
            EventManager.Subsribe(Ev.DeckCardsChanged, _ => changed++);
            var editor = Open();
            Assert.Equal(new[] { "Arty" }, editor.GetCardsInDeck());

            foreach (var id in new[] { "Tank", "Tank", "Tank", "Buggy" }) editor.OnDoubleClickDetection(Slot(editor, id).gameObject);

            Assert.Equal(new[] { "Buggy", "Tank", "Tank", "Arty" }, editor.GetCardsInDeck());
            Assert.True(Shown(Slot(editor, "Tank"), "noneLeftFrame"));
            Assert.Equal("4", editor.transform.Find("InDeck").GetComponent<Text>().text);
            // Cell 0 holds Buggy, the phase-1 card, so this double click sends Buggy back to the
            // library and its slot shows a count of 1 again.
            editor.OnDoubleClickDetection(Cell(editor, 0).gameObject);
            Assert.Equal(new[] { "Tank", "Tank", "Arty" }, editor.GetCardsInDeck());
            Assert.True(Shown(Slot(editor, "Buggy"), "availableFrame"));
            Assert.Equal("1", ((Text)Get(Slot(editor, "Buggy"), "cardsCountText")).text);
            // Editing has not written to the profile yet; the stored deck still holds only the
            // Arty saved before opening.
            Assert.Equal(new[] { "Arty" }, C.GetPlayerDeck());

            EventManager.SendEvent(Ev.DeckEditorOnOK);

            Assert.Equal(new[] { "Tank", "Tank", "Arty" }, C.GetPlayerDeck());
            Assert.False(editor.gameObject.activeSelf);
            Assert.Equal(1, changed);
            // After reopening, clearing empties only the editor's copy of the deck. No OK follows,
            // so the stored deck keeps its 3 cards.
            EventManager.SendEvent(Ev.UIShowDeckEditor);
            EventManager.SendEvent(Ev.DeckEditorClearDeck);
            Assert.Empty(editor.GetCardsInDeck());
            Assert.Equal(3, C.GetPlayerDeck().Count);
        }

        // A destroyed filters dialog no longer answers its show event.
        [Fact]
        public void DestroyedFiltersDialogNoLongerAnswersItsShowEvent()
        {
            var go = new GameObject("Filters");
            // The base UIDeckEditorFiltersDialog is used here, not the Ex variant the editor
            // holds.
            Add<game::UIDeckEditorFiltersDialog>(go, ("m_showEventToTrack", Ev.DeckEditorShowFilters));
            Host.Frame();
            // Unity defers Destroy to the end of the frame, so the frame that follows is needed
            // before the event is sent.
            UnityEngine.Object.Destroy(go);
            Host.Frame();

            EventManager.SendEvent(Ev.DeckEditorShowFilters);
            Assert.False(go.activeSelf);
        }

        // A drag decides by the nearest card: a library card dropped by the library stays out,
        // dropped by the deck joins it; a deck card dropped by the library leaves. One drag at a time;
        // the dragged copy counts as used. Closing without OK drops the edits.
        [Fact]
        public void DraggedCardsMoveByWhereTheyAreDroppedAndUnsavedEditsAreDropped()
        {
            Start(("Tank", 1), ("Buggy", 1));
            C.SavePlayerDeck(new List<string> { "Tank" });
            var editor = Open();
            var buggy = Slot(editor, "Buggy");

            // A drop at y -190 is nearer the library row, so Buggy stays out of the deck.
            Drag(buggy, new Vector2(0, -190));
            Assert.Equal(new[] { "Tank" }, editor.GetCardsInDeck());

            var input = buggy.GetComponentInChildren<game::UIDEInputInterceptor>().gameObject;
            // This drag is pressed and pulled but not yet released, so the test can check the
            // editor while a card is held.
            ExecuteEvents.Execute(input, new PointerEventData(null) { position = new Vector2(0, -200) }, ExecuteEvents.beginDragHandler);
            ExecuteEvents.Execute(input, new PointerEventData(null) { delta = new Vector2(0, 60) }, ExecuteEvents.dragHandler);
            Assert.True(editor.IsBusy());
            // While Buggy is held, its one owned copy counts as used, which shows as a correction
            // of -1 for that id.
            Assert.Equal(-1, editor.GetUsedCorrection("Buggy"));
            // While busy, the editor ignores a double click on a deck cell, and Tank stays in the
            // deck.
            editor.OnDoubleClickDetection(Cell(editor, 0).gameObject);
            Assert.Equal(new[] { "Tank" }, editor.GetCardsInDeck());
            // Released near the deck row at y 190, Buggy joins the deck, ahead of Tank because its
            // phase (1) is lower.
            ExecuteEvents.Execute(input, new PointerEventData(null) { position = new Vector2(0, 190) }, ExecuteEvents.endDragHandler);
            Assert.False(editor.IsBusy());
            Assert.Equal(new[] { "Buggy", "Tank" }, editor.GetCardsInDeck());

            // Cell 1 is now Tank; dropped near the library row, it leaves the deck.
            Drag(Cell(editor, 1), new Vector2(0, -190));
            Assert.Equal(new[] { "Buggy" }, editor.GetCardsInDeck());

            // Closing without OK throws away the edit, and reopening loads the stored deck, which
            // still holds only Tank.
            editor.CloseWindow();
            EventManager.SendEvent(Ev.UIShowDeckEditor);
            Assert.Equal(new[] { "Tank" }, editor.GetCardsInDeck());
        }

        // The deck holds at most ApplicationSettings.cardsInDeck (12) cards; one more is refused
        // with the "deck is full" message.
        [Fact]
        public void TheThirteenthCardIsRefusedWithAMessage()
        {
            // Twenty owned Tanks make sure the deck limit, not the number of copies owned, is what
            // stops the thirteenth card.
            Start(("Tank", 20));
            // Globals builds the message box that shows the refusal; without it there would be no
            // box to check.
            var box = Kit.Globals();
            var editor = Open();

            for (int i = 0; i < 13; i++) editor.OnDoubleClickDetection(Slot(editor, "Tank").gameObject);

            Assert.Equal(12, editor.GetCardsInDeck().Count);
            Assert.True(box.IsBoxVisible());
            // The label holds the localization key rather than translated text.
            Assert.Equal("ID_DECK_IS_FULL", box.Label);
        }

        // The filter dialog shows the editor's filters as toggles and sets them; toggle index i is
        // phase i, or card type i - 1; the library shows only the cards the filters grant.
        [Fact]
        public void FilterDialogSetsPhaseAndTypeFilters()
        {
            Start(("Tank", 1), ("Buggy", 1), ("Arty", 1));
            var editor = Open();
            var dialog = editor.GetComponentInChildren<game::UIDeckEditorFiltersDialogEx>(true);
            var phase = (Toggle[])Get(dialog, "togglePhaseFilters");
            var type = (Toggle[])Get(dialog, "toggleTypeFilters");
            string[] Visible() => editor.GetComponentsInChildren<game::UIDELibrarySlot>(true).Where(s => s.gameObject.activeSelf).Select(s => s.GetCardId()).ToArray();

            EventManager.SendEvent(Ev.DeckEditorShowFilters);
            Host.Frame();
            // On opening, the dialog copies the editor's filters into the toggles: toggle 0 in
            // each row is on and phase toggle 2 is off.
            Assert.True(phase[0].isOn && type[0].isOn && !phase[2].isOn);
            // Turning on phase toggle 2 maps to PhaseFilter.Phase2, which leaves Tank, the only
            // phase-2 card, in view.
            phase[0].isOn = false; phase[2].isOn = true;
            dialog.SetPhaseFilter();
            Assert.Equal(Editor.PhaseFilter.Phase2, editor.GetPhaseFilterMode());
            Assert.Equal(new[] { "Tank" }, Visible());
            // With phase back on toggle 0, switching type to toggle 2 leaves only Arty, the one
            // card of that type.
            phase[2].isOn = false; phase[0].isOn = true; type[0].isOn = false; type[2].isOn = true;
            dialog.SetPhaseFilter(); dialog.SetTypeFilter();
            Assert.Equal(new[] { "Arty" }, Visible());

            EventManager.SendEvent(Ev.DeckEditorFilterDialogClose);
            Assert.False(dialog.gameObject.activeSelf);
            // The toggles are changed while the dialog is closed. Reopening resets them from the
            // editor's filters, so type toggle 2 comes back on.
            type[2].isOn = false; type[0].isOn = true;
            EventManager.SendEvent(Ev.DeckEditorShowFilters);
            Assert.True(type[2].isOn && !type[0].isOn);
        }

        // The tutorial's conditions read the open editor (card count, count per rarity index,
        // all owned copies in the deck) and its actions save, close, replace or clear the deck.
        [Fact]
        public void TutorialStepsReadAndWriteTheOpenEditor()
        {
            Start(("Tank", 2), ("Arty", 1));
            var editor = Open();
            // Count waits for 3 cards in the deck, and the rarity check needs counts per rarity
            // index, so two Tanks are not enough for either.
            var count = Kit.Live<game::TActivatorCardsCountInDeck>(null, "count", ("count", 3));
            var rarity = Kit.Live<game::TActivatorCardsInDeck>(null, "rarity", ("countByRarity", new[] { 0, 1 }));
            var all = Kit.Live<game::TActivatorAllCardsInDeck>(null, "all");
            T Action<T>(params (string, object)[] f) where T : game::TutorialActionBase => Kit.Live<T>(null, typeof(T).Name, f);

            editor.OnDoubleClickDetection(Slot(editor, "Tank").gameObject);
            editor.OnDoubleClickDetection(Slot(editor, "Tank").gameObject);
            Assert.False(count.IsReady() || rarity.IsReady() || all.IsReady());
            editor.OnDoubleClickDetection(Slot(editor, "Arty").gameObject);
            // After Arty is added, all owned copies are in the deck, so all three conditions pass
            // at the same time.
            Assert.True(count.IsReady() && rarity.IsReady() && all.IsReady());

            // The save action writes the open editor's deck to the profile.
            Action<game::TActionSaveDeckInEditor>().Execute();
            Assert.Equal(new[] { "Tank", "Tank", "Arty" }, C.GetPlayerDeck());
            Action<game::TActionClearDeck>().Execute();
            Assert.Empty(C.GetPlayerDeck());
            var ids = new[] { "Arty", "Tank" }.Select(id => new game::HCString { internalString = id }).ToArray();
            // The add action stores the given ids in the given order, Arty before Tank.
            Action<game::TActionAddCardsToDeck>(("cardIds", ids)).Execute();
            Assert.Equal(new[] { "Arty", "Tank" }, C.GetPlayerDeck());
            // Closing the editor stores its own content again, replacing what the clear and add
            // actions had written.
            Action<game::TActionCloseDeckEditor>().Execute();
            Assert.Equal(new[] { "Tank", "Tank", "Arty" }, C.GetPlayerDeck());
            Assert.False(editor.gameObject.activeSelf);
        }

        // One cell per card shown in the library, framed by ownership (not owned: closed and grey;
        // owned but none left: reached; else the count); type filters; a second tap opens the big card;
        // selling is offered only for owned copies.
        [Fact]
        public void LibraryFramesFiltersAndSelectsCards()
        {
            // Buggy is taken with a count of 0, and Arty is never taken. This gives one card in
            // each of the three frame cases.
            Start(("Tank", 2), ("Buggy", 0));
            var card = Kit.CardPrefab();
            var cellPrefab = Kit.Prefab("LibCell");
            cellPrefab.AddComponent<RectTransform>();
            GameObject Part(string n) => Kit.Child(cellPrefab, n);
            Set(cellPrefab.AddComponent<game::LibraryCell>(), ("cardPrefab", card), ("cardAnchor", Part("Anchor")), ("glowFrame", Part("Glow")),
                ("blueFrame", Part("Blue")), ("greyFrame", Part("Grey")), ("yellowFrame", Part("Yellow")), ("FrameRoot", Part("Frames")),
                ("ButtonRoot", Part("Buttons")), ("textCount", Kit.Text(cellPrefab, "Count")));
            var root = new GameObject("Library");
            root.SetActive(false);
            var scroll = Kit.Child(root, "Scroll");
            scroll.AddComponent<RectTransform>();
            var grid = Kit.Child(scroll, "Grid");
            grid.AddComponent<RectTransform>();
            var lib = Set(root.AddComponent<game::UILibEditorLight>(), ("m_showEventToTrack", Ev.UIShowCardLib));
            // The public fields are assigned directly, while the two filter fields below are
            // private and set through Set.
            lib.grid = grid.AddComponent<GridLayoutGroup>(); lib.libraryCellPrefab = cellPrefab.GetComponent<game::LibraryCell>();
            lib.scrollRect = scroll.AddComponent<ScrollRect>(); lib.sellButton = Kit.Child(root, "Sell");
            lib.bigCardDialogPrefab = Kit.BigCardPrefab(card); lib.bigCardDialogRoot = Kit.Child(root, "BigRoot");
            Set(lib, ("toggleTypeFilterOff", Kit.Child(root, "Off").AddComponent<Toggle>()),
                ("toggleTypeFilters", new[] { Kit.Child(root, "T").AddComponent<Toggle>() }));
            // After activation, one frame lets the library wake, and the show event plus another
            // frame fills the grid with cells.
            root.SetActive(true);
            Host.Frame();
            EventManager.SendEvent(Ev.UIShowCardLib);
            Host.Frame();
            // ToDictionary throws on a repeated card id, so this also checks there is one cell per
            // card.
            var cells = root.GetComponentsInChildren<game::LibraryCell>(true).ToDictionary(c => c.GetCardController().cardId);

            Assert.Equal(new[] { "Arty", "Buggy", "Tank" }, cells.Keys.OrderBy(k => k));
            Assert.True(cells["Tank"].blueFrame.activeSelf);
            Assert.Equal("2", cells["Tank"].textCount.text);
            // Buggy shows the grey frame but is not in gray mode, while Arty, which was never
            // taken, shows the yellow frame and is in gray mode.
            Assert.True(cells["Buggy"].greyFrame.activeSelf && !cells["Buggy"].IsGrayMode());
            Assert.True(cells["Arty"].yellowFrame.activeSelf && cells["Arty"].IsGrayMode());
            // The attack filter leaves only Arty visible; SetFilterNone then shows every cell
            // again before the selection checks.
            lib.SetFilterAttack();
            Assert.Equal(new[] { "Arty" }, cells.Values.Where(c => c.gameObject.activeSelf).Select(c => c.GetCardController().cardId));
            lib.SetFilterNone();

            cells["Tank"].SelectButton();
            Assert.Equal("Tank", lib.GetSelectedCardId());
            Assert.True(lib.sellButton.activeSelf);
            // Selecting Buggy hides the sell button, because Buggy has no owned copies to sell.
            cells["Buggy"].SelectButton();
            Assert.False(lib.sellButton.activeSelf);
            var big = root.GetComponentInChildren<game::UILibraryShowBigCard>(true);
            Assert.False(big.gameObject.activeSelf);
            // A second tap on the already selected Buggy opens the big card showing Buggy.
            cells["Buggy"].SelectButton();
            Assert.True(big.gameObject.activeSelf);
            Assert.Equal("Buggy", big.GetComponentInChildren<HudCard>(true).cardId);
        }

        // The main-screen strip shows the stored (filtered) deck with count/max, follows
        // DeckCardsChanged, and a double tap on a card opens it big; the list variant holds one entry per copy.
        [Fact]
        public void MainScreenStripFollowsTheStoredDeck()
        {
            Start(("Tank", 2), ("Buggy", 1));
            // The stored deck holds three Tanks, but only two are owned, so the strip shows just
            // two of them: Tank, Tank, Buggy.
            C.SavePlayerDeck(new List<string> { "Tank", "Buggy", "Tank", "Tank" });
            var card = Kit.CardPrefab();
            var slot = Kit.Prefab("MenuCard");
            Set(slot.AddComponent<game::UIMainMenuCard>(), ("cardPrefab", card), ("cardRoot", Kit.Child(slot, "Root")));
            var ui = new GameObject("MainScreen");
            var strip = Kit.Live<game::UIMainScreenDeck>(ui, "Deck", ("cardsContainer", Kit.Child(ui, "Cards")), ("cardsPrefab", slot),
                ("currentCount", Kit.Text(ui, "Count")), ("maxCount", Kit.Text(ui, "Max")), ("bigCardRoot", Kit.Child(ui, "Big")),
                ("bigCardDialogPrefab", Kit.BigCardPrefab(card)));
            var list = Kit.Live<game::UIMainScreeDeckCardslist>(ui, "List", ("m_cardPrefab", card.GetComponent<RectTransform>()),
                ("m_cardsInDeckText", Kit.Text(ui, "ListCount")), ("m_maxCardsInDeckText", Kit.Text(ui, "ListMax")));
            Host.Frame();
            game::UIMainMenuCard[] Shown() => ui.GetComponentsInChildren<game::UIMainMenuCard>(true).Where(c => c.gameObject.activeSelf).ToArray();
            string Id(game::UIMainMenuCard c) => c.GetComponentInChildren<HudCard>().cardId;

            // The strip keeps 12 card slots, matching the maximum shown, and activates only as
            // many as the deck has cards.
            Assert.Equal(12, ui.GetComponentsInChildren<game::UIMainMenuCard>(true).Length);
            Assert.Equal(new[] { "Tank", "Tank", "Buggy" }, Shown().Select(Id));
            Assert.Equal("3", ui.transform.Find("Count").GetComponent<Text>().text);
            Assert.Equal("12", ui.transform.Find("Max").GetComponent<Text>().text);
            // The list variant orders its entries by phase, Buggy before the Tanks, with one entry
            // per copy.
            Assert.Equal(new[] { "Buggy", "Tank", "Tank" }, list.GetComponentsInChildren<HudCard>().Select(h => h.cardId));

            C.SavePlayerDeck(new List<string> { "Buggy" });
            EventManager.SendEvent(Ev.DeckCardsChanged);
            // The strip redraws as soon as DeckCardsChanged arrives, while the list's count text
            // changes only after the next frame.
            Assert.Equal(new[] { "Buggy" }, Shown().Select(Id));
            Assert.Equal("1", ui.transform.Find("Count").GetComponent<Text>().text);
            Host.Frame();
            Assert.Equal("1", ui.transform.Find("ListCount").GetComponent<Text>().text);

            var big = ui.GetComponentInChildren<game::UILibraryShowBigCard>(true);
            // The first tap, followed by a frame, does not open the big card; only a second tap on
            // the same card opens it.
            Shown()[0].OnButton();
            Host.Frame();
            Assert.False(big.gameObject.activeSelf);
            Shown()[0].OnButton();
            Assert.True(big.gameObject.activeSelf);
            Assert.Equal("Buggy", big.GetComponentInChildren<HudCard>(true).cardId);
        }
    }
}
