/*
 * Exercises the game's options screen, localization and quality setup as xunit facts against a
 * scripted scene host. Each fact begins with Fresh, mostly followed by Profile, then builds
 * components through the shared helpers, advances time with Host.Frame or Run, and asserts on
 * component state, player-profile parts, audio categories and QualitySettings. The sound fact
 * drives OptionsMenu handlers directly. The language facts build a LocalizationManager from the
 * inline Sheets XML to check start-language fallback, the saved choice, fonts and token
 * substitution. The quality facts pass packaged JSON files to Fresh and boot a loader scene to
 * check profile choice, saving and the low-performance dialog.
 */
extern alias game;

using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Tests.Game.SceneData;
using static Tests.Game.Services;
using EventManager = game::EventManager;
using GlobalEvents = game::GlobalEvents;
using GameOptions = game::HCPlayerProfileGameOptions;
using Props = game::HCPlayerProfileLocalProperties;
using LocalizationManager = game::TextUtils.LocalizationManager;
using TextLocalization = game::TextUtils.TextLocalization;
using TextTokenManager = game::TextUtils.TextTokenManager;
using Token = game::TextUtils.TokenIdValueDescriptor;
using Quality = game::Utils.Quality.QualityController;

namespace Tests.Game
{
    public class OptionsTests
    {
        /// <summary>
        /// Each call makes a separate 1x1 sprite, so Assert.Same can tell the four on and off icons
        /// apart.
        /// </summary>
        static Sprite Sprite() { return UnityEngine.Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero); }

        [Fact]
        public void SoundAndMusicControlsSetTheAudioCategoriesAndTheStoredVolumes()
        {
            Fresh();
            Profile();
            var options = ProfileWorld.Part<GameOptions>();
            options.setMusicVolume(0.3f);
            options.setSoundsVolume(0.6f);
            var music = new GameObject("music").AddComponent<Slider>();
            var sounds = new GameObject("sounds").AddComponent<Slider>();
            Image musicIcon = new GameObject("musicIcon").AddComponent<Image>(), soundsIcon = new GameObject("soundsIcon").AddComponent<Image>();
            Sprite musicOn = Sprite(), musicOff = Sprite(), soundsOn = Sprite(), soundsOff = Sprite();
            // The help object comes from Idle and only then gets its HelpMenu, which is handed to
            // the menu as helpPrefab.
            var help = Idle<RectTransform>("help").gameObject;
            help.AddComponent<game::HelpMenu>();
            var dark = new GameObject("dark").AddComponent<RectTransform>();
            var menu = Add<game::OptionsMenu>("OptionsMenu", ("musicSlider", music), ("soundsSlider", sounds), ("musicIcon", musicIcon), ("soundsIcon", soundsIcon),
                ("musicOnSprite", musicOn), ("musicOffSprite", musicOff), ("soundsOnSprite", soundsOn), ("soundsOffSprite", soundsOff),
                ("about", Idle<game::AboutMenu>()), ("language", Idle<game::LanguageMenu>()), ("quality", Idle<game::QualityMenu>()),
                ("darkScreen", dark), ("helpPrefab", help.GetComponent<game::HelpMenu>()));
            Assert.Equal(0.3f, music.value);
            Assert.Equal(0.6f, sounds.value);
            // The menu stays hidden until the ShowOptionsMenu event, which also turns on the dark
            // screen.
            Assert.False(menu.gameObject.activeSelf);
            EventManager.SendEvent(GlobalEvents.ShowOptionsMenu);
            Assert.True(menu.gameObject.activeSelf && dark.gameObject.activeSelf);

            // The slider value is changed first and the handler is then called explicitly, so the
            // handler reads 0 from the slider.
            music.value = 0f;
            menu.OnMusicSliderMoved();
            Assert.Equal(0f, AudioController.GetCategoryVolume("Music"));
            Assert.Equal(0f, options.getMusicVolume());
            Assert.Same(musicOff, musicIcon.sprite);
            menu.OnMusicIcon(); // unmute: full volume
            Assert.Equal(1f, AudioController.GetCategoryVolume("Music"));
            Assert.Equal(1f, music.value);
            Assert.Same(musicOn, musicIcon.sprite);

            // Only the GUI category exists here, so the 0.25 reaches GUI and no Effects category
            // is created.
            sounds.value = 0.25f;
            menu.OnSoundsSliderMoved();
            Assert.Equal(0.25f, AudioController.GetCategoryVolume("GUI"));
            Assert.Null(AudioController.GetCategory("Effects")); // set only where the category exists
            // Creating Effects at 0.5 lets the mute on the next line show that it zeroes every
            // existing sound category, not just GUI.
            AudioController.SetCategoryVolume("Effects", 0.5f);
            menu.OnSoundsIcon(); // mute both
            Assert.Equal(0f, AudioController.GetCategoryVolume("GUI"));
            Assert.Equal(0f, AudioController.GetCategoryVolume("Effects"));
            Assert.Equal(0f, options.getSoundsVolume());
            Assert.Same(soundsOff, soundsIcon.sprite);

            // Closing hides both the menu and the dark screen, and the local save now holds the
            // sound volume.
            menu.Close();
            Assert.False(menu.gameObject.activeSelf || dark.gameObject.activeSelf);
            Assert.Contains("soundsVolume", LocalSave());
        }

        /// <summary>
        /// Two sheets, each listing en before ru; ID_HELLO has only an English translation and
        /// carries the %name% and %count% tokens.
        /// </summary>
        const string Sheets = "<localizations>" +
            "<sheet name=\"menu\" languages=\"en,ru\"><string id=\"ID_PLAY\" description=\"\"><translation language=\"en\">Play%20now</translation>" +
            "<translation language=\"ru\">Играть</translation></string></sheet>" +
            "<sheet name=\"options\" languages=\"en,ru\"><string id=\"ID_LANGUAGE_EN\" description=\"\"><translation language=\"en\">English</translation>" +
            "<translation language=\"ru\">Английский</translation></string>" +
            "<string id=\"ID_HELLO\" description=\"\"><translation language=\"en\">Hi %name%, %count% left</translation></string></sheet></localizations>";

        static LocalizationManager Localization(bool save, string defaultLanguage = "en")
        {
            return Add<LocalizationManager>("LocalizationManager", ("localizationFile", new TextAsset(Sheets)),
                ("trySystemLanguageAsDefault", true), ("saveLanguage", save), ("defaultLanguage", defaultLanguage));
        }

        /// <summary>
        /// The text starts out as the id itself, so an unlocalized text is easy to spot in the
        /// assertions.
        /// </summary>
        static Text Localized(string id)
        {
            var text = Text(id);
            text.text = id;
            text.gameObject.AddComponent<TextLocalization>();
            return text;
        }

        [Fact]
        public void LanguageFollowsTheDeviceUntilChosenThenTheChoiceIsKeptAndTextsRefresh()
        {
            Fresh();
            Profile();
            // The device reports Russian and no language has been chosen yet, so the manager
            // should start in ru.
            Host.Language = SystemLanguage.Russian;
            var manager = Localization(true);
            var play = Localized("ID_PLAY");
            var menu = Idle<game::LanguageMenu>();
            Set(menu, "buttonsPanel", menu.gameObject.AddComponent<RectTransform>());
            var button = Child<game::LanguageButton>(menu.gameObject, "en button");
            var label = Localized("ID_LANGUAGE_EN");
            Set(Set(Set(button, "text", label.GetComponent<TextLocalization>()), "img", button.gameObject.AddComponent<Image>()), "b", button.gameObject.AddComponent<Button>());
            // One frame lets the manager and the TextLocalization start, which fills play with the
            // ru translation.
            Host.Frame();
            Assert.Equal("ru", manager.GetCurrentLanguageID());
            Assert.Equal("Играть", play.text);

            Assert.Equal("en", manager.GetLangugeId(0)); // languages in sheet order
            // Index 0 is en, matching the sheet order checked just above.
            button.Init(menu, 0);
            button.OnClick();
            Assert.Equal("Play now", play.text); // texts are stored URL-escaped
            Assert.Equal("English", label.text);
            // The button for the current language is made non-interactable after the click.
            Assert.False(button.GetComponent<Button>().interactable);
            Assert.Equal("en", ProfileWorld.Part<GameOptions>().getCurrentLanguage());

            // Destroying the manager and building a new one stands in for a new session that still
            // sees the Russian device.
            UnityEngine.Object.Destroy(manager.gameObject);
            Host.Frame();
            manager = Localization(true);
            Host.Frame();
            Assert.Equal("en", manager.GetCurrentLanguageID()); // the choice wins over the Russian device
        }

        // A text that starts after the language was changed takes the font of that language.
        [Fact]
        public void TextStartedAfterALanguageChangeTakesThatLanguagesFont()
        {
            Fresh();
            Profile();
            Host.Language = SystemLanguage.English;
            var fallback = new Font();
            Host.RegisterResource("arial-fallback", fallback);
            // This sheet adds jp, and the manager is built without the save and default-language
            // settings used in Localization.
            var manager = Add<LocalizationManager>("LocalizationManager", ("localizationFile", new TextAsset(
                "<localizations><sheet name=\"menu\" languages=\"en,jp\"><string id=\"ID_PLAY\" description=\"\">" +
                "<translation language=\"en\">Play</translation><translation language=\"jp\">Play</translation></string></sheet></localizations>")));
            Host.Frame();
            manager.SetLanguage("jp");
            var play = Localized("ID_PLAY");
            Host.Frame();
            Assert.Same(fallback, play.font);
        }

        [Fact]
        public void StartLanguageFallsBackFromDeviceToDefaultToFirstAndUnknownIdsShowThemselves()
        {
            Fresh();
            Profile();
            // Ukrainian and Belarusian devices with default en start in ru; an English device
            // starts in en; an Unknown device with default de, which the sheet lacks, starts in
            // en, the first language listed.
            foreach (var (device, defaultLanguage, expected) in new[] {
                (SystemLanguage.Ukrainian, "en", "ru"), (SystemLanguage.Belarusian, "en", "ru"),
                (SystemLanguage.English, "en", "en"), (SystemLanguage.Unknown, "de", "en") })
            {
                Host.Language = device;
                var manager = Localization(false, defaultLanguage);
                Host.Frame();
                Assert.Equal(expected, manager.GetCurrentLanguageID());
                // Each manager is destroyed and a frame passes before the next case builds its own
                // manager.
                UnityEngine.Object.Destroy(manager.gameObject);
                Host.Frame();
            }
            Assert.Null(ProfileWorld.Part<GameOptions>().getCurrentLanguage()); // not saving: nothing stored
            var last = Localization(false);
            Host.Frame();
            // An id missing from every sheet comes back unchanged as its own string value.
            Assert.Equal("ID_MISSING", last.GetString("ID_MISSING").stringValue);
            // de is not in the sheet, so SetLanguage throws and the current language stays en.
            Assert.Throws<ArgumentException>(() => last.SetLanguage("de"));
            Assert.Equal("en", last.GetCurrentLanguageID());
        }

        [Fact]
        public void TokensInLocalizedTextFollowTheirValuesAndLocalTokensShadowGlobalOnes()
        {
            Fresh();
            Profile();
            Host.Language = SystemLanguage.English;
            Localization(false);
            // The global manager starts with %name% set to Ann; the local manager added below sits
            // on the text's own object.
            var global = Add<TextTokenManager>("GlobalTokens", ("globalInstance", true),
                ("m_initialTokenValues", new[] { new Token("%name%", Token.DataType.DataTypeString, "Ann") }));
            var hello = Localized("ID_HELLO");
            var local = hello.gameObject.AddComponent<TextTokenManager>();
            Host.Frame();
            Assert.Equal("Hi Ann, %count% left", hello.text); // an unknown token stays as written

            // Each SetToken rewrites the text at once, without a frame: 3, then 2 replaces
            // %count%.
            local.SetToken("%count%", 3);
            Assert.Equal("Hi Ann, 3 left", hello.text);
            local.SetToken("%count%", 2);
            Assert.Equal("Hi Ann, 2 left", hello.text);
            local.SetToken("%name%", "Bob");
            Assert.Equal("Hi Bob, 2 left", hello.text);
            // While the local manager holds %name%, a new global value stays hidden; removing the
            // local one below shows Cy.
            global.SetToken("%name%", "Cy");
            Assert.Equal("Hi Bob, 2 left", hello.text);
            local.RemoveToken("%name%");
            Assert.Equal("Hi Cy, 2 left", hello.text);
            // With no value left for %count%, the literal token comes back.
            local.RemoveToken("%count%");
            Assert.Equal("Hi Cy, %count% left", hello.text);
            // Only the last value is shown, and 0 is written as "0" rather than being dropped.
            local.SetToken("%count%", 1);
            local.SetToken("%count%", 0);
            Assert.Equal("Hi Cy, 0 left", hello.text);
            Assert.Equal("Cy wins", global.ResolveString("%name% wins"));
        }

        /// <summary>
        /// lodBias is written with the invariant culture, so QualityProfile("low", 0.5f) always
        /// holds 0.5, never 0,5, whatever the test machine's culture.
        /// </summary>
        static string QualityProfile(string id, float lodBias) =>
            "{\"id\":\"" + id + "\",\"pixelLightCount\":2,\"textureQuality\":1,\"lodBias\":" + lodBias.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",\"maxLODLevel\":1,\"renderTextures\":[],\"finalRenderSize\":1}";

        /// <summary>The packaged quality data: a low and a high profile, the Android requirements and the shipped aliases.</summary>
        static (string, string)[] QualityData(string ignoredDevice, int lowMemory)
        {
            // Android data: the low requirement needs lowMemory system memory, med needs
            // int.MaxValue, high needs only 64; ignoredDevice is the only name in ignoredDevices.
            string platform = "{\"platform\":" + (int)RuntimePlatform.Android + ",\"checkByName\":true,\"checkByHardware\":true," +
                "\"lowRequrementId\":\"low\",\"medRequirementId\":\"med\",\"highRequirementId\":\"high\",\"requirements\":[" +
                "{\"id\":\"low\",\"profileId\":\"low\",\"cpuFrequency\":1000,\"systemMemory\":" + lowMemory + ",\"gpuMemory\":128}," +
                "{\"id\":\"med\",\"profileId\":\"low\",\"systemMemory\":" + int.MaxValue + "}," +
                "{\"id\":\"high\",\"profileId\":\"high\",\"cpuFrequency\":1000,\"systemMemory\":64,\"gpuMemory\":128}]," +
                "\"ignoredDevices\":[\"" + ignoredDevice + "\"]}";
            // A .meta file with non-JSON text sits next to the two profiles, and the shipped
            // aliases are added after them.
            return new[] {
                ("assets/Quality/Profiles/low.json", QualityProfile("low", 0.5f)), ("assets/Quality/Profiles/low.json.meta", "not data"),
                ("assets/Quality/Profiles/high.json", QualityProfile("high", 3f)), ("assets/Quality/Platforms/android.json", platform)
            }.Concat(Shipped("Quality/Aliaces")).ToArray();
        }

        /// <summary>Boot scene: services, quality controller, low-performance watcher and the loader that waits for them.</summary>
        static GameObject Boot()
        {
            UnityEngine.Object.DontDestroyOnLoad(Profile().gameObject); // the boot scene keeps its services
            int loaded = 0;
            Host.RegisterScene("MainScreen", 1, () => loaded++);
            UnityEngine.Object.DontDestroyOnLoad(Add<Quality>("quality").gameObject);
            var dialog = new GameObject("UILowPerfomanceDialog");
            // The dialog starts inactive, so activeSelf afterwards shows whether the watcher
            // opened it.
            dialog.SetActive(false);
            Add<game::Utils.Quality.LowPerfomanceWatcher>("LowPerfomanceWatcher", ("lowPerfomanceDialog", dialog));
            Add<game::HCSDKLoader>("HCSDKLoader", ("sdkPlatforms", new[] { RuntimePlatform.Android }), ("nextLevel", "MainScreen"));
            Social();
            SignedIn();
            // Three seconds let the controller, watcher and loader finish before the facts inspect
            // the result.
            Run(3f);
            return dialog;
        }

        [Fact]
        public void QualityProfileIsChosenByHardwareTunedForTheGpuSavedAndTheLoaderPasses()
        {
            // Nexus 7 is ignored, not this device, and 512 memory passes the low requirement, so
            // the loader should reach MainScreen.
            Fresh(QualityData("Nexus 7", 512));
            var dialog = Boot();

            Assert.True(Quality.IsPassRequirements);
            Assert.Equal("MainScreen", SceneManager.GetActiveScene().name);
            Assert.False(dialog.activeSelf);
            Assert.Equal(3f, QualitySettings.lodBias); // the high profile: the device has its memory
            Assert.Equal(1, QualitySettings.masterTextureLimit);
            var saved = JsonUtility.FromJson<game::Utils.Quality.QualityProfile>(ProfileWorld.Part<Props>().GetProperty("SavedQualityProfile"));
            Assert.Equal("high", saved.id);
            Assert.Equal(0.5f, saved.finalRenderSize); // an unknown GPU gets half resolution and simple effects
            Assert.Equal("simple", saved.material_preset);

            // The geometry setting is changed and the controller is destroyed; a new controller
            // then loads the saved profile and gives lodBias 6, not the 3 that detection chose.
            Quality.Instance.SetGeometryQuality(game::Utils.Quality.QualityState.High); // from the quality menu
            UnityEngine.Object.Destroy(Quality.Instance.gameObject);
            Host.Frame();
            Add<Quality>("quality"); // next session
            Run(0.2f);
            Assert.True(Quality.IsProfileApplied);
            Assert.Equal(6f, QualitySettings.lodBias); // the saved profile, not detected again
        }

        // A platform with no packaged platform data still ends the quality step instead of throwing every frame.
        [Fact]
        public void APlatformWithoutQualityDataStillFinishesTheQualityStep()
        {
            // Only the Android platform file is dropped; the profiles and aliases stay.
            Fresh(QualityData("Nexus 7", 512).Where(f => !f.Item1.Contains("/Platforms/")).ToArray());
            Boot();
            Assert.True(Quality.IsReady);
            Assert.True(Quality.IsProfileApplied);
        }

        [Fact]
        public void ListedDeviceOrTooLittleMemoryHoldsTheLoaderAndShowsTheLowPerformanceDialog()
        {
            // First case: this device's own model is ignored, with 512 memory. Second case: Nexus
            // 7 is ignored, but int.MaxValue memory fails the low requirement.
            foreach (var (device, memory) in new[] { (SystemInfo.deviceModel, 512), ("Nexus 7", int.MaxValue) })
            {
                Fresh(QualityData(device, memory));
                var dialog = Boot();

                Assert.True(Quality.IsReady);
                Assert.False(Quality.IsPassRequirements);
                Assert.True(dialog.activeSelf);
                // The loader holds back, so the active scene is still not MainScreen.
                Assert.NotEqual("MainScreen", SceneManager.GetActiveScene().name);
            }
        }
    }
}
