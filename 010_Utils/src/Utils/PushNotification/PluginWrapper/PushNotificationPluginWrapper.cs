/*
 * Shared entry point to the push plugin: the static constructor creates the single instance, and
 * its methods forward to Core, whose type the initializer chooses by platform.
 * RegisterNotification unpacks a NotificationData into the core's separate arguments, and
 * RemoveRegistredNotifications calls the core's UnregisterNotifications. The plugin takes no data,
 * so GetPluginData returns null.
 */
using Utils.Wrappers.PluginWrapper;

namespace Utils.PushNotification.PluginWrapper
{
    public sealed class PushNotificationPluginWrapper : AbstractPluginWrapper<AbstractPushNotificationPluginCore, object>
    {
        private static PushNotificationPluginWrapper _instance;

        private PushNotificationPluginWrapper()
        {
        }

        static PushNotificationPluginWrapper()
        {
            _instance = new PushNotificationPluginWrapper();
        }

        public static PushNotificationPluginWrapper Instance
        {
            get { return _instance; }
        }

        public void RegisterNotification(NotificationData data)
        {
            Core.RegisterNotification(data.Id, data.Text, data.ActionName, data.ReleaseTimeInSeconds);
        }

        public void RemoveRegistredNotifications()
        {
            Core.UnregisterNotifications();
        }

        protected override AbstractPluginInitializer<object> GetInitializer()
        {
            return new PushNotificationPluginInitializer();
        }

        protected override object GetPluginData()
        {
            return null;
        }
    }
}
