using Utils.Wrappers.PluginWrapper;
using Utils.Wrappers.PluginWrapper.Core;

namespace Utils.PushNotification.PluginWrapper
{
    public class PushNotificationPluginInitializer : AbstractPluginInitializer<object>
    {
        protected override AbstractPluginCore<object> GetCoreByPlatform()
        {
#if UNITY_EDITOR
            return new AndroidPushNotificationPluginCore();
#endif

#if UNITY_IOS
            return new IOSPushNotificationPluginCore();
#endif

#if UNITY_ANDROID
            return new AndroidPushNotificationPluginCore();
#endif

            return new DummyPushNotificationPluginCore();
        }
    }
}
