/*
 * Base for the push notification cores, which take no init data. By default RegisterNotification
 * only logs the id, text, action name and release time through DebugString, and subclasses call it
 * before scheduling. UnregisterNotifications does nothing unless overridden.
 */
using Utils.Wrappers.PluginWrapper.Core;

namespace Utils.PushNotification.PluginWrapper
{
    public abstract class AbstractPushNotificationPluginCore : AbstractPluginCore<object>
    {
        private static string DebugString = "ID : {0} Text : {1} / ActionName : {2} / ReleaseTime : {3}";

        public virtual void RegisterNotification(int id, string text, string actionName, int releaseTimeInSeconds)
        {
            DebugExtension.Log("Registring Push : " + string.Format(DebugString, id, text, actionName, releaseTimeInSeconds));
        }

        public virtual void UnregisterNotifications()
        {
        }
    }
}
