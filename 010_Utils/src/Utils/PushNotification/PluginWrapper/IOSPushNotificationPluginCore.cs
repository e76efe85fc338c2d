/*
 * Push core whose RegisterNotification only logs through the base class. Init and
 * UnregisterNotifications are empty, so no notification is scheduled and the init callback is
 * never called.
 */
using System;

namespace Utils.PushNotification.PluginWrapper
{
    public class IOSPushNotificationPluginCore : AbstractPushNotificationPluginCore
    {
        public override void Init(object data, Action<bool, string> onInitCallback)
        {
        }

        public override void RegisterNotification(int id, string text, string actionName, int releaseTimeInSeconds)
        {
            base.RegisterNotification(id, text, actionName, releaseTimeInSeconds);
        }

        public override void UnregisterNotifications()
        {
        }
    }
}
