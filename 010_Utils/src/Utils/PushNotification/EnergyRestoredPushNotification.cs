/*
 * Schedules one notification for when energy will be full again: the missing units times the
 * seconds per unit from the "energy" time event. For example, 2 of 5 energy with a 600-second
 * interval gives (5 - 2) * 600 = 1800 seconds. With energy already at its maximum the delay is 0,
 * which PushNotificationBase.RegisterNotifications skips.
 */
using UnityEngine;

namespace Utils.PushNotification
{
    public sealed class EnergyRestoredPushNotification : PushNotificationBase
    {
        [SerializeField] private string _textStringId;
        [SerializeField] private string _actionNameStringId;

        protected override NotificationData[] ProcessNotifications()
        {
            var timeEventsComponent = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileTimeEvents>();
            var moneyComponent = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileMoney>();
            int energy = moneyComponent.GetMoney(Money.InternalType.Energy);
            int maxEnergy = moneyComponent.GetMaxValue(Money.InternalType.Energy);

            int timeIncreaseEnegryInSeconds = (int)timeEventsComponent.GetInterval("energy").TotalSeconds;
            int timeTofullEnergy = (maxEnergy - energy) * timeIncreaseEnegryInSeconds;

            var notification = new NotificationData(id,
                GetLocalizedTextString(_textStringId),
                GetLocalizedTextString(_actionNameStringId),
                timeTofullEnergy);
            DebugExtension.Log("Configure Energy Restored Push !!!");
            return ToNotificationArray(notification);
        }

        public override void DrawInspector()
        {
        }
    }
}
