/*
 * Schedules one notification for when the "daily_booster" time event runs out, using its time left
 * cut to whole seconds. For example, 2 h 30 min 10.7 s left gives 9010. A time left of zero or
 * less is skipped when registering.
 */
using UnityEngine;

namespace Utils.PushNotification
{
    public sealed class FreeBoosterReadyPushNotification : PushNotificationBase
    {
        [SerializeField]
        private string _textStringId;
        [SerializeField]
        private string _actionNameStringId;

        protected override NotificationData[] ProcessNotifications()
        {
            var timeEventsComponent = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileTimeEvents>();
            int timeTofreeBooster = (int)timeEventsComponent.GetTimeLeft("daily_booster").TotalSeconds;
            var notification1 = new NotificationData(id, GetLocalizedTextString(_textStringId), GetLocalizedTextString(_actionNameStringId), timeTofreeBooster);
            return ToNotificationArray(notification1);
        }

        public override void DrawInspector()
        {
        }
    }
}
