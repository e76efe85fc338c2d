// Stand-in for the interstitial ads SDK that OguryAdNetwork.cs calls. It has no ads: AdToServe
// answers OnAdNotFound on the next frame (the caller stores its own callback only after asking).
using System;
using System.Collections.Generic;
using UnityEngine;

public class WPresage
{
    public interface IADHandler
    {
        void OnAdNotFound();
        void OnAdFound();
        void OnAdClosed();
    }

    public static void Initialize() { }
    public static void AdToServe(string type, IADHandler handler) { CallbackPump.Post(handler.OnAdNotFound); }

    // Runs posted answers in the next Update, as native plugin messages arrive.
    sealed class CallbackPump : MonoBehaviour
    {
        static CallbackPump pump;
        static readonly Queue<Action> pending = new Queue<Action>();

        internal static void Post(Action answer)
        {
            pending.Enqueue(answer);
            if (pump == null)
            {
                var go = new GameObject("PresageCallbacks");
                UnityEngine.Object.DontDestroyOnLoad(go);
                pump = go.AddComponent<CallbackPump>();
            }
        }

        void Update() { while (pending.Count > 0) pending.Dequeue()(); }
    }
}
