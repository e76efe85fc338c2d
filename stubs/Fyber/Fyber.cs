// Stand-in for the offer-wall / rewarded-video / interstitial ads SDK that FyberAdNetwork.cs calls.
// It has no ads: every request answers "not available" through FyberCallback on the next frame
// (the caller stores its own callback only after requesting).
#pragma warning disable CS0067 // events the stand-in never raises (it has no ads)
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FyberPlugin
{
    public enum AdFormat { REWARDED_VIDEO, INTERSTITIAL }
    public enum AdStatus { Error }

    public class Ad
    {
        public AdFormat AdFormat { get; private set; }
        /// <summary>
        /// Shows nothing and raises no event; in the Fyber SDK, Start on an Ad shows that ad.
        /// </summary>
        public void Start() { }
    }

    public class AdResult
    {
        public AdStatus Status { get; private set; }
        public string Message { get; private set; }
        public AdFormat AdFormat { get; private set; }
    }

    public class RequestError { public string Description { get; private set; } }

    public class Settings { }

    public class Fyber
    {
        /// <summary>
        /// The app id is ignored here, as are the user id and token below, and Start starts no
        /// session; in the Fyber SDK these settings start its service.
        /// </summary>
        public static Fyber With(string appId) { return new Fyber(); }
        public Fyber WithUserId(string userId) { return this; }
        public Fyber WithSecurityToken(string token) { return this; }
        public Settings Start() { return new Settings(); }
    }

    public static class FyberCallback
    {
        public static event Action<string> NativeError;
        public static event Action<Ad> AdAvailable;
        public static event Action<AdFormat> AdNotAvailable;
        public static event Action<RequestError> RequestFail;
        public static event Action<Ad> AdStarted;
        public static event Action<AdResult> AdFinished;

        internal static void NotAvailable(AdFormat format) { CallbackPump.Post(() => AdNotAvailable?.Invoke(format)); }
    }

    public class InterstitialRequester
    {
        public static InterstitialRequester Create() { return new InterstitialRequester(); }
        public void Request() { FyberCallback.NotAvailable(AdFormat.INTERSTITIAL); }
    }

    public class RewardedVideoRequester
    {
        public static RewardedVideoRequester Create() { return new RewardedVideoRequester(); }
        public RewardedVideoRequester NotifyUserOnCompletion(bool notify) { return this; }
        public void Request() { FyberCallback.NotAvailable(AdFormat.REWARDED_VIDEO); }
    }

    public static class FyberAdColonyFix
    {
        public static void AndroidInitializePlugin() { }
        public static void AndroidPause() { }
        public static void AndroidResume() { }
    }

    // Runs posted answers in the next Update, as native plugin messages arrive.
    internal sealed class CallbackPump : MonoBehaviour
    {
        static CallbackPump pump;
        static readonly Queue<Action> pending = new Queue<Action>();

        internal static void Post(Action answer)
        {
            pending.Enqueue(answer);
            if (pump == null)
            {
                var go = new GameObject("FyberCallbacks");
                UnityEngine.Object.DontDestroyOnLoad(go);
                pump = go.AddComponent<CallbackPump>();
            }
        }

        void Update() { while (pending.Count > 0) pending.Dequeue()(); }
    }
}
