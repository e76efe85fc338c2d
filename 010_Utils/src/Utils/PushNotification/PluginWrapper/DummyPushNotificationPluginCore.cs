/*
 * Push core that schedules nothing: RegisterNotification only logs through the base class, and
 * UnregisterNotifications is empty. Init reports success at once, but calls the callback without a
 * null check, so a null callback throws.
 */
using System;

namespace Utils.PushNotification.PluginWrapper
{
    public class DummyPushNotificationPluginCore : AbstractPushNotificationPluginCore
    {
        public override void Init(object data, Action<bool, string> onInitCallback)
        {
            onInitCallback(true, string.Empty);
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
