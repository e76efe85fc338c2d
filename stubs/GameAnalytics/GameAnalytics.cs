// Stand-in for the game-analytics SDK's event API that the *AnalyticsEvent classes call. Every call
// is accepted; the event is logged in one line and goes nowhere. The flow/progression enums
// (GAResourceFlowType, GAProgressionStatus) live in the game's own assembly, so they are taken here
// as System.Enum.
using System;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static void NewResourceEvent(Enum flowType, string currency, float amount, string itemType, string itemId) { Sent("resource " + flowType + " " + amount + " " + currency + " " + itemType + ":" + itemId); }
        public static void NewDesignEvent(string eventName) { Sent("design " + eventName); }
        public static void NewProgressionEvent(Enum status, string progression1, string progression2) { Sent("progression " + status + " " + progression1 + ":" + progression2); }
        public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType) { Sent("business " + amount + " " + currency + " " + itemType + ":" + itemId + " " + cartType); }

        static void Sent(string evt) { UnityEngine.Debug.Log("GameAnalytics: " + evt); }
    }
}
