/*
 * Schedules local notifications on Android through AndroidLocalNotification after the base class
 * has logged each one. Init leaves its callback uncalled.
 */
using System;
using UnityEngine;
using Utils.Wrappers.PluginWrapper.Core;

namespace Utils.PushNotification.PluginWrapper
{
    public class AndroidPushNotificationPluginCore : AbstractPushNotificationPluginCore
    {
        public override void Init(object data, Action<bool, string> onInitCallback)
        {
            // Android Push Plugin has no need in init - empty method
        }

        /// <summary>
        /// The release time becomes the delay in seconds, the action name becomes the big title and
        /// the text becomes the big message. Delivery uses inexact timing with sound, vibration and
        /// light.
        /// </summary>
        public override void RegisterNotification(int id, string text, string actionName, int releaseTimeInSeconds)
        {
            base.RegisterNotification(id, text, actionName, releaseTimeInSeconds);
            AndroidLocalNotification.SendNotification(
                    id: id,
                    delay: releaseTimeInSeconds,
                    bigTitle: actionName,
                    bigMessage: text,
                    fgcolor: new Color32(0xff, 0x44, 0x44, 0xff),
                    sound: true,
                    vibrate: true,
                    light: true,
                    bigIcon: "",
                    executeMode: AndroidLocalNotification.NotificationExecuteMode.Inexact
                );
        }

        public override void UnregisterNotifications()
        {
            AndroidLocalNotification.CancelAllNotifications();
        }
    }
}
