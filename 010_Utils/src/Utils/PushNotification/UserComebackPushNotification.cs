/*
 * Emits one notification per entry in _timers, with localized text and action name and the entry's
 * TimeData as the release time. Ids run on from id, so id 50 with three entries gives 50, 51 and
 * 52. Timers exposes the live list, which the controller's cheat edits in place.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Utils.PushNotification
{
    public sealed class UserComebackPushNotification : PushNotificationBase
    {
        [SerializeField]
        private List<TimeStringActionData> _timers = new List<TimeStringActionData>();

        public IEnumerable<TimeStringActionData> Timers
        {
            get { return _timers; }
        }

        protected override NotificationData[] ProcessNotifications()
        {
            var notifications = new List<NotificationData>();

            int localId = id;
            foreach (var timer in _timers)
            {
                notifications.Add(new NotificationData(localId++, GetLocalizedTextString(timer.TextStringId), GetLocalizedTextString(timer.ActionNameStringId), timer.TimeData));
            }

            return notifications.ToArray();
        }

        public override void DrawInspector()
        {
        }
    }
}
