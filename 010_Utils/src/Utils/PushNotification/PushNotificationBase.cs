/*
 * Base for the components that describe push notifications. A subclass builds its NotificationData
 * in ProcessNotifications, and RegisterNotifications sends each one whose release time is above
 * zero to PushNotificationPluginWrapper. A disabled component yields an empty array without
 * calling ProcessNotifications. The controller calls Init and Deinit on every component.
 */
using UnityEngine;
using Utils.PushNotification.PluginWrapper;

namespace Utils.PushNotification
{
    public abstract class PushNotificationBase : MonoBehaviour
    {
        [SerializeField] protected bool _enabled = false;

        /// <summary>
        /// First notification id; subclasses that emit several notifications use this id and the
        /// ones after it.
        /// </summary>
        [SerializeField] protected int id;

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        protected PushNotificationBase()
        {
        }

        public virtual void Init()
        {
        }

        public virtual void Deinit()
        {
        }

        /// <summary>
        /// Looks the id up in the LocalizationManager singleton and returns its string value.
        /// </summary>
        protected string GetLocalizedTextString(string text_id)
        {
            return Singleton<TextUtils.LocalizationManager, SingletoPolicyCreate>.Instance.GetString(text_id).stringValue;
        }

        public NotificationData[] GetNotifications()
        {
            if (!_enabled)
            {
                return new NotificationData[0];
            }

            return ProcessNotifications();
        }

        protected NotificationData[] ToNotificationArray(params NotificationData[] notifications)
        {
            return notifications;
        }

        protected abstract NotificationData[] ProcessNotifications();

        public void RegisterNotifications()
        {
            var notifications = GetNotifications();
            foreach (var notificationData in notifications)
            {
                // A release time of zero or less, such as with energy already full, leaves nothing
                // to wait for, so the notification is dropped.
                if (notificationData.ReleaseTimeInSeconds <= 0)
                {
                    continue;
                }

                PushNotificationPluginWrapper.Instance.RegisterNotification(notificationData);
            }
        }

        public virtual void DrawInspector()
        {
        }
    }
}
