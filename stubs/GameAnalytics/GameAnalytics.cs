// Stand-in for the game-analytics SDK's event API that the *AnalyticsEvent classes call. Every call
// is accepted and does nothing. The flow/progression enums (GAResourceFlowType, GAProgressionStatus)
// live in the game's own assembly, so they are taken here as System.Enum.
using System;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static void NewResourceEvent(Enum flowType, string currency, float amount, string itemType, string itemId) { }
        public static void NewDesignEvent(string eventName) { }
        public static void NewProgressionEvent(Enum status, string progression1, string progression2) { }
        public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType) { }
    }
}
