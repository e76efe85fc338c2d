// The Unity host's part for the game, on the engine stand-in: packs the game's data into the
// package that Application.dataPath names, registers the scenes that the start path loads with the
// objects it looks up, runs the frame loop until the "Game" scene is up, a few hundred frames more,
// then quits so that OnApplicationQuit runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class GameHost
{
    /// <summary>The key under which the game stores its local profile.</summary>
    public const string ProfileKey = "LocalPlayer_v1_01local";

    public static bool Connected { get; private set; }
    public static bool StoredOnQuit { get; private set; }

    public static int Main(string[] args)
    {
        string folder = Path.Combine(Path.GetTempPath(), "GameHost");
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
        return Run(args.Length > 0 ? args[0] : "127.0.0.1:5056", folder, 600) && Connected && StoredOnQuit ? 0 : 1;
    }

    /// <summary>Starts the game with its data under folder and its server at serverAddress; true
    /// once the "Game" scene and the controllers were up.</summary>
    public static bool Run(string serverAddress, string folder, int framesAfterStart)
    {
        Host.Reset();
        Connected = StoredOnQuit = false;
        // The package: the game's StreamingAssets as entries under "assets/", where the game's
        // config reader (HCXMLParser through ZipLib) looks for them.
        string streamingAssets = Path.Combine(AppContext.BaseDirectory, "StreamingAssets"), package = Path.Combine(folder, "game.apk");
        Directory.CreateDirectory(folder);
        File.Delete(package);
        using (ZipArchive zip = ZipFile.Open(package, ZipArchiveMode.Create))
            foreach (string file in Directory.GetFiles(streamingAssets, "*", SearchOption.AllDirectories))
                zip.CreateEntryFromFile(file, "assets/" + Path.GetRelativePath(streamingAssets, file).Replace('\\', '/'));
        Host.SetPaths(package, Path.Combine(folder, "Persistent"), streamingAssets);
        PlayerPrefs.SetString(NetworkController.ServerAddressSetting, serverAddress);

        Host.RegisterScene("Boot", 0, BuildBootScene);
        Host.RegisterScene("Game", 1, BuildGameScene);

        SceneManager.LoadScene(0);
        for (int frame = 0; frame < 600 && UnityEngine.Object.FindObjectOfType<Game>() == null; frame++)
        {
            Host.Frame();
        }
        bool started = SceneManager.GetActiveScene().name == "Game" && GlobalControllers.Instance.Game != null;
        Debug.Log(started ? "Scene Game reached, controllers up" : "The game did not start");
        Host.RunFrames(framesAfterStart);
        // The profile is stored before too (with the quality profile chosen): emptied here, the quit stores it again.
        PlayerPrefs.SetString(ProfileKey, "");
        Host.Quit();
        StoredOnQuit = PlayerPrefs.GetString(ProfileKey) != "";
        Debug.Log(StoredOnQuit ? "Profile stored on quit" : "Profile not stored on quit");
        return started;
    }

    // The boot scene: the starter and the services that live across scenes (each keeps itself
    // with DontDestroyOnLoad or a GameObjectSaver).
    private static void BuildBootScene()
    {
        new GameObject("starter").AddComponent<starter>();
        new GameObject("HCSDKWrapper").AddComponent<HCSDKWrapper>();
        new GameObject("SocialNetworksManager").AddComponent<SocialNetworksManager>();
        new GameObject("ProductsManager").AddComponent<ProductsManager>();
        new GameObject("AchievementManager").AddComponent<AchievementManager>();
        Utils.PingController ping = new GameObject("PingController").AddComponent<Utils.PingController>();
        SetField(ping, "data", Array.CreateInstance(ping.GetType().GetNestedType("PlatformPingData", System.Reflection.BindingFlags.NonPublic), 0));
        NetDialogController net = new GameObject("NetDialogController").AddComponent<NetDialogController>();
        SetField(net, "networkDetect", new HCPlatformDependency { p_values = new List<string> { "true", "true", "true" } });
        SetField(net, "messageBox", MessageBox(net.gameObject, "MessageBox"));
        SetField(net, "messageBoxGC", MessageBox(net.gameObject, "MessageBoxGC"));
        // The player profile and the kinds of data it keeps (the component list a scene holds).
        GameObject profile = new GameObject("HCPlayerProfile");
        profile.AddComponent<GameObjectSaver>();
        profile.AddComponent<HCPlayerProfile>().ProfileNameOfComponents = new List<string> { "HCPlayerProfileLocalProperties", "HCPlayerProfileGameOptions",
            "HCPlayerProfileTimeEvents", "HCPlayerProfileMoney", "HCPlayerprofileBooster", "HCPlayerProfileCards", "HCPlayerProfileCompain",
            "HCPlayerProfileAds", "HCPlayerProfileAchievements", "HCPlayerProfileStatistics", "HCPlayerProfileRateStatus",
            "HCPlayerProfileShopStatus", "HCPlayerProfileTutorialProgress", "HCPlayerProfileTransactionsQueues", "HCPlayerProfileQualitySettings" };
        Saved("QualityController").AddComponent<Utils.Quality.QualityController>();
        Saved("AnalyticsManager").AddComponent<AnalyticsManager>();
        // The remote configuration: downloaded at start, retried after a second, given up after three failures.
        GameObject remote = new GameObject("RemoteConfigurationManager");
        RemoteConfigurationManager configuration = remote.AddComponent<RemoteConfigurationManager>();
        remote.AddComponent<RemoteConfigurationCache>();
        SetField(configuration, "delayBetweenRequests", 600f);
        SetField(configuration, "delayBetweenAttempts", 1f);
        SetField(configuration, "maxFailedAttemptsCount", 3);
        // The texts, from the localization file the scene names; the language chosen is kept in the profile.
        TextUtils.LocalizationManager localization = new GameObject("LocalizationManager").AddComponent<TextUtils.LocalizationManager>();
        SetField(localization, "localizationFile", new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Localization", "Localization.xml"))));
        SetField(localization, "saveLanguage", true);
        SetField(localization, "setDoNotDestroyOnLoad", true);
    }

    // An object of the boot scene that keeps itself across scenes.
    private static GameObject Saved(string name)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<GameObjectSaver>();
        return go;
    }

    private static void BuildGameScene()
    {
        GameObject game = new GameObject("Game");
        game.AddComponent<Game>();
        NetworkController network = new GameObject("Network").AddComponent<NetworkController>();
        network.transform.SetParent(game.transform);
        network.OnConnectedObserver.Subscribe(OnConnected);
        new GameObject("HCLogo");
        new GameObject("PersistentUICanvas");
        GameObject persistent = new GameObject("PersistentGUI") { tag = "PersistentGameObject" };
        MessageBox(persistent, "UIMessageBox");
        new GameObject("UIWaitScreen").AddComponent<UIWaitScreen>().transform.SetParent(persistent.transform);
    }

    private static UIMessageBox MessageBox(GameObject parent, string name)
    {
        UIMessageBox box = new GameObject(name).AddComponent<UIMessageBox>();
        box.transform.SetParent(parent.transform);
        SetField(box, "backShadow", box.gameObject.AddComponent<UnityEngine.UI.Image>());
        return box;
    }

    private static void OnConnected()
    {
        Connected = true;
        Debug.Log("Connected to the game server at frame " + Time.frameCount);
    }

    // What a scene file would hold: a serialized field of a component.
    private static void SetField(object component, string name, object value)
    {
        component.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(component, value);
    }
}
