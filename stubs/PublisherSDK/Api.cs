// Stand-in for the publisher's service SDK (init, sign-in, cloud data, scores, purchases, products,
// server properties, analytics, GUI) as HCSDKWrapper and UIRateDialog call it. Offline and in
// memory: callbacks answer at once from what this stand-in holds. Billing answers unpaid.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HeroCraftSDK.API
{
    public static class Core
    {
        static Action<bool> onInit;
        public static bool SDKDraw { get; set; }
        public static void RegisterInitCallback(Action<bool> callback) { onInit = callback; }
        public static void Initialize(string key, bool debug, int a, int b, int c, bool d, bool noDraw) { onInit?.Invoke(true); }
        public static bool TouchLocked() { return false; }
    }

    public static class SocialNetwork
    {
        // Same order as the game's SocialNetwork.Type.
        public enum SocialNetworkProfiler
        {
            SOCIAL_NETWORK_FACEBOOK, SOCIAL_NETWORK_GAMECENTER, SOCIAL_NETWORK_GOOGLE_PLAY_GAMES,
            SOCIAL_NETWORK_FAKE, SOCIAL_NETWORK_VKONTAKTE, SOCIAL_NETWORK_YOURCRAFT
        }

        public class SNUser { public string id, name, avatarUrl, scores; }

        static Action<int, int> onLogin, onLogout;
        static Action<Dictionary<string, byte[]>> onData;
        static Action<int, Dictionary<int, int>> onAchievements;
        internal static Action<SNUser[]> onFriends;
        internal static readonly HashSet<SocialNetworkProfiler> loggedIn = new HashSet<SocialNetworkProfiler>();
        static readonly Dictionary<SocialNetworkProfiler, Dictionary<string, byte[]>> data = new Dictionary<SocialNetworkProfiler, Dictionary<string, byte[]>>();
        static readonly Dictionary<SocialNetworkProfiler, Dictionary<int, int>> achievements = new Dictionary<SocialNetworkProfiler, Dictionary<int, int>>();

        public static void RegisterLoginCallback(Action<int, int> callback) { onLogin = callback; }
        public static void RegisterLogoutCallback(Action<int, int> callback) { onLogout = callback; }
        public static void RegisterGetDataCallback(Action<Dictionary<string, byte[]>> callback) { onData = callback; }
        public static void RegisterSynchAchievementsCallBack(Action<int, Dictionary<int, int>> callback) { onAchievements = callback; }
        public static void RegisterFriendListCallback(Action<SNUser[]> callback) { onFriends = callback; }

        public static bool NetworkSupported(SocialNetworkProfiler network) { return true; }
        public static bool IsLogined(SocialNetworkProfiler network) { return loggedIn.Contains(network); }

        // Result 0 means success to the caller.
        public static void ProfileSocialNetworkLogin(SocialNetworkProfiler network, bool a, bool b)
        {
            loggedIn.Add(network);
            onLogin?.Invoke(0, (int)network);
        }

        public static void ProfileSocialNetworkLogout(SocialNetworkProfiler network)
        {
            loggedIn.Remove(network);
            onLogout?.Invoke(0, (int)network);
        }

        public static void SubmitData(SocialNetworkProfiler network, string key, byte[] bytes)
        {
            if (!data.TryGetValue(network, out var held)) data[network] = held = new Dictionary<string, byte[]>();
            held[key] = bytes == null ? null : (byte[])bytes.Clone();
        }

        // Answers with the requested keys this network holds; missing keys are left out.
        public static void GetData(SocialNetworkProfiler network, string[] keys)
        {
            var answer = new Dictionary<string, byte[]>();
            if (data.TryGetValue(network, out var held))
                foreach (string key in keys)
                    if (held.TryGetValue(key, out var bytes)) answer[key] = bytes == null ? null : (byte[])bytes.Clone();
            onData?.Invoke(answer);
        }

        // Keeps the higher value per id and answers with everything held for the network.
        public static void ProfileSyncAchievements(SocialNetworkProfiler network, Dictionary<int, int> progress)
        {
            if (!achievements.TryGetValue(network, out var held)) achievements[network] = held = new Dictionary<int, int>();
            if (progress != null)
                foreach (var pair in progress)
                    if (!held.TryGetValue(pair.Key, out int old) || pair.Value > old) held[pair.Key] = pair.Value;
            onAchievements?.Invoke(0, new Dictionary<int, int>(held));
        }

        public static void OpenMoreGamesUrl() { }
    }

    public static class Scores
    {
        public class Score { public string Name; public int Position; public bool User; }

        static Action<int, int, int, int> onSubmit;
        static Action<int, Score[]> onGet;
        static readonly Dictionary<(int, SocialNetwork.SocialNetworkProfiler), int> best = new Dictionary<(int, SocialNetwork.SocialNetworkProfiler), int>();

        public static void RegisterSubmitScoreCallBack(Action<int, int, int, int> callback) { onSubmit = callback; }
        public static void RegisterGetScoresCallBack(Action<int, Score[]> callback) { onGet = callback; }

        internal static bool TryGetBest(SocialNetwork.SocialNetworkProfiler network, out int score) { return best.TryGetValue((0, network), out score); }

        // The local player is the only entry, so every rank is 1.
        public static void SubmitScores(int table, int score, SocialNetwork.SocialNetworkProfiler network)
        {
            if (!best.TryGetValue((table, network), out int old) || score > old) best[(table, network)] = score;
            onSubmit?.Invoke(0, 1, 1, 1);
        }

        public static void GetScores(int table, SocialNetwork.SocialNetworkProfiler network, int from, int count, int a, int b)
        {
            var list = new List<Score>();
            if (count > 0 && from <= 0 && best.ContainsKey((table, network)))
                list.Add(new Score { Name = Profile.name, Position = 1, User = true });
            onGet?.Invoke(0, list.ToArray());
        }
    }

    public static class Purchases
    {
        public enum PurchaseStates { NEW, SUCCESS, USER_CANCEL, SERVICE_ERROR, UNKNOWN }

        static Action<int, PurchaseStates, Dictionary<string, string>> onPurchase;

        // Test hook: the state every purchase reports. Only a test's own code may set it; the
        // default means "not paid".
        public static PurchaseStates TestPurchaseState { get; set; } = PurchaseStates.UNKNOWN;

        public static void RegisterPurchaseCallback(Action<int, PurchaseStates, Dictionary<string, string>> callback) { onPurchase = callback; }
        public static void PurchaseProduct(int productIndex) { onPurchase?.Invoke(productIndex, TestPurchaseState, new Dictionary<string, string>()); }
    }

    public static class Products
    {
        public class Product { public int Id; public string Name, Price, FullPrice, Currency; }

        static Action<Product[]> onInfo;
        static readonly List<Product> held = new List<Product>(); // no store: nothing is held

        public static void RegisterProductInfoCallBack(Action<Product[]> callback) { onInfo = callback; }
        public static Product GetProductByID(int id) { return held.Find(p => p.Id == id); }
        public static void RequestProductsInfo() { onInfo?.Invoke(held.ToArray()); }
    }

    public static class Properties
    {
        static readonly Dictionary<string, string> held = new Dictionary<string, string>(); // no server: nothing is held
        public static string Get(string key, string fallback) { return held.TryGetValue(key, out var v) ? v : fallback; }
        public static bool IsLoadedFromServer() { return true; }
    }

    public static class Analytics
    {
        public static void Track(string eventType) { }
        public static void Track(string eventType, string parameters) { }
    }

    public static class Localization
    {
        public static void Activate(string language) { }
    }

    public static class Profile
    {
        internal static string name = string.Empty;
        static int lastId;

        public static int Create(string profileName) { name = profileName; return ++lastId; }

        // Answers through the friend-list callback: the local player if signed in to the network,
        // otherwise an empty list.
        public static void GetActiveProfileInfo(SocialNetwork.SocialNetworkProfiler network)
        {
            var users = new List<SocialNetwork.SNUser>();
            if (SocialNetwork.loggedIn.Contains(network))
                users.Add(new SocialNetwork.SNUser { id = lastId.ToString(), name = name, avatarUrl = string.Empty,
                    scores = Scores.TryGetBest(network, out int s) ? s.ToString() : "0" });
            SocialNetwork.onFriends?.Invoke(users.ToArray());
        }
    }

    public static class ServerArticles
    {
        public static void Init(int id) { }
        public static void Show() { }
        public static void Hide() { }
    }

    public static class GUI
    {
        public static bool IsInputBlocked() { return false; }
        public static void SetActionParams(bool a, bool b) { }
        public static bool ShowRateMe() { return false; } // no dialog to show
    }

    public static class Graphics
    {
        // Decodes nothing: a blank texture, as the caller uses when the service is off.
        public static Texture2D LoadTexture(byte[] bytes) { return new Texture2D(256, 256); }
    }
}

namespace TalriNixSDK.API.SocialNetwork
{
    // The queue class names the network id through this namespace while its callers pass the
    // publisher SDK's enum, so this wraps that enum and converts both ways.
    public struct SocialNetworkProfiler
    {
        readonly global::HeroCraftSDK.API.SocialNetwork.SocialNetworkProfiler value;
        SocialNetworkProfiler(global::HeroCraftSDK.API.SocialNetwork.SocialNetworkProfiler v) { value = v; }
        public static implicit operator SocialNetworkProfiler(global::HeroCraftSDK.API.SocialNetwork.SocialNetworkProfiler v) { return new SocialNetworkProfiler(v); }
        public static implicit operator global::HeroCraftSDK.API.SocialNetwork.SocialNetworkProfiler(SocialNetworkProfiler p) { return p.value; }
        public override string ToString() { return value.ToString(); }
    }
}
