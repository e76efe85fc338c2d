/*
 * Schedules one notification for when ledder attempts are back at their maximum: the missing
 * attempts times the seconds per attempt from the "ledder_attempt" time event. For example, 1 of 3
 * attempts with a 1200-second interval gives (3 - 1) * 1200 = 2400 seconds. When attempts are
 * already full the delay is 0 and the notification is not registered.
 */
using UnityEngine;

namespace Utils.PushNotification
{
    public sealed class LedderAttemptsRestoredPushNotification : PushNotificationBase
    {

        [SerializeField]
        private string _textStringId;
        [SerializeField]
        private string _actionNameStringId;

        protected override NotificationData[] ProcessNotifications()
        {
            var timeEventsComponent = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileTimeEvents>();
            var moneyComponent = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileMoney>();
            int ledderAttempts = moneyComponent.GetMoney(Money.InternalType.LedderAttempt);
            int maxledderAttempts = moneyComponent.GetMaxValue(Money.InternalType.LedderAttempt);

            int timeIncreaseledderAttempInSeconds = (int)timeEventsComponent.GetInterval("ledder_attempt").TotalSeconds;
            int timeToFullLedderAttemps = (maxledderAttempts - ledderAttempts) * timeIncreaseledderAttempInSeconds;

            var notification = new NotificationData(id,
                GetLocalizedTextString(_textStringId),
                GetLocalizedTextString(_actionNameStringId),
                timeToFullLedderAttemps);
            return ToNotificationArray(notification);
        }

        public override void DrawInspector()
        {
        }
    }
}
