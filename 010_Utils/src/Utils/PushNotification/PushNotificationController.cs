/*
 * Drives push notifications: the required components put the six notification types on one object.
 * Init starts the plugin wrapper, collects every PushNotificationBase there, calls their Init and
 * clears anything scheduled earlier. Pausing registers all notifications and resuming clears them,
 * so scheduled notifications exist only between a pause and the next resume or Init. Init must
 * come before pause events and Deinit, which use the array it fills.
 */
using UnityEngine;
using System;
using Utils.PushNotification.PluginWrapper;

namespace Utils.PushNotification
{
    [RequireComponent(typeof(UserComebackPushNotification))]
    [RequireComponent(typeof(OfferDisappearInPushNotification))]
    [RequireComponent(typeof(LedderAttemptsRestoredPushNotification))]
    [RequireComponent(typeof(NewOfferInShopPushNotification))]
    [RequireComponent(typeof(FreeBoosterReadyPushNotification))]
    [RequireComponent(typeof(EnergyRestoredPushNotification))]
    [DisallowMultipleComponent]
    public class PushNotificationController : SingletonMonoBehaviour<PushNotificationController>
    {
        private const string PushNotificationObjectName = "PushNotificationController";
        private const int CheatReleaseTime = 20;
        /// <summary>
        /// Counts Awake calls in the process and is never decreased, so every instance after the
        /// first destroys its game object.
        /// </summary>
        private static int instancesCount = 0;

        /// <summary>
        /// Static and shared by all instances; true from a registration until the next removal.
        /// </summary>
        public static bool IsRegistred { get; private set; }
        private PushNotificationBase[] _notifications;

        protected override void Awake()
        {
            base.Awake();
            instancesCount++;

            name = PushNotificationObjectName;
            if (instancesCount > 1)
            {
                Destroy(gameObject);
            }

            IsRegistred = false;
        }

        public void Init()
        {
            PushNotificationPluginWrapper.Instance.Init(OnPluginInitCallback);
            _notifications = GetComponents<PushNotificationBase>();
            foreach (PushNotificationBase notification in _notifications)
            {
                notification.Init();
            }

            RemoveRegistredNotifications();
        }

        public void Deinit()
        {
            // Schedules the notifications while the components are still initialised, before their
            // Deinit runs and the array is dropped.
            RegisterNotifications();
            foreach (PushNotificationBase notification in _notifications)
            {
                notification.Deinit();
            }

            _notifications = null;
        }

        /// <summary>
        /// Unity passes true when the app goes to the background and false when it returns.
        /// </summary>
        void OnApplicationPause(bool isPaused)
        {
            if (!isPaused)
            {
                RemoveRegistredNotifications();
            }
            else
            {
                RegisterNotifications();
            }
        }

        void RegisterNotifications()
        {
            // Returning here keeps notifications from being scheduled twice when no removal came
            // since the last registration.
            if (IsRegistred)
            {
                return;
            }

            IsRegistred = true;
            DebugExtension.Log("Push Notifications Was Registered !");

            foreach (PushNotificationBase notification in _notifications)
            {
                notification.RegisterNotifications();
            }
        }

        void RemoveRegistredNotifications()
        {
            DebugExtension.Log("Push Notifications Was Removed !");
            PushNotificationPluginWrapper.Instance.RemoveRegistredNotifications();
            IsRegistred = false;
        }

        private void OnPluginInitCallback(bool success, string errorDesc)
        {
            if (success)
            {
                DebugExtension.Log("Push Notification Wrapper Was Inited !!!");
            }
            else
            {
                DebugExtension.Log("Error In Push Notification Plugin Wrapper !!! " + errorDesc);
            }
        }

        #region Cheats

        /// <summary>
        /// Schedules id 1 straight through the wrapper, skipping the component checks. int.Parse
        /// throws on a non-numeric string, and "30" schedules the test 30 seconds out.
        /// </summary>
        public void SendTestPushAfter(string seconds)
        {
            PushNotificationPluginWrapper.Instance.RegisterNotification(new NotificationData(1, "Test Push", "Test Push Name", int.Parse(seconds)));
        }

        /// <summary>
        /// Takes the last TestNotification, if any, sets its release time to CheatReleaseTime and
        /// enables it, even when Init disabled it.
        /// </summary>
        public void ReduceTestPushTime()
        {
            var testPushNotification = Array.FindLast(_notifications, n => n is TestNotification) as TestNotification;

            if (testPushNotification != null)
            {
                testPushNotification.ReleaseTime = CheatReleaseTime;
                testPushNotification.Enabled = true;
            }
        }

        /// <summary>
        /// Spaces the comeback timers CheatReleaseTime apart, so three timers become 20, 40 and 60
        /// seconds; the list entries are changed in place.
        /// </summary>
        public void ReduceUserComebackPushTime()
        {
            var notification = Array.FindLast(_notifications, n => n is UserComebackPushNotification) as UserComebackPushNotification;

            if (notification != null)
            {
                int timeDelta = 0;
                foreach (var timeData in notification.Timers)
                {
                    timeDelta += CheatReleaseTime;
                    timeData.TimeData = timeDelta;
                }

                notification.Enabled = true;
            }

            DebugExtension.Log("UserComebackPushTime Reduced");
        }

        public void ReduceNewOfferInShopPushTime()
        {
        }

        public void ReduceOfferDisapearInPushTime()
        {
        }
        #endregion

        private void rateMe()
        {
            EventManager.SendEvent(GlobalEvents.UIShowRateDialog);
        }
    }
}
