/*
 * Measures ping on Android by calling static methods of a native Java controller class through
 * Unity's Java bridge. Init must run first: it stores the plugin data, binds the controller class,
 * takes the current activity from UnityPlayer and reports success at once. StartService hands the
 * URL and port 80 to the controller before starting it with that activity. GetPingDelay and IsDone
 * both read the controller's current delay.
 */
using UnityEngine;

namespace Utils
{
    public class AndroidPingPluginCore : AbstractPingPluginCore
    {
        private const int ERROR_CANNOT_RESOLVE_HOST_NAME = -101;
        private const int ERROR_CANNOT_CHECK_AVAILABILITY = -102;
        private const int ERROR_CANNOT_PING_ADDRESS = -103;
        private const int PING_PORT = 80;

        private AndroidJavaClass controllerClass;
        private AndroidJavaObject currentActivity;

        private static string controllerClassName = "com.talrinix.ping.NativePingController";
        private static string mainActivityClassName = "com.unity3d.player.UnityPlayer";

        public override void Init(PingPluginData data, System.Action<bool,string> onInitCallback)
        {
            pluginData = data;

            controllerClass = new AndroidJavaClass(controllerClassName);
            AndroidJavaClass mainActivityClass = new AndroidJavaClass(mainActivityClassName);
            currentActivity = mainActivityClass.GetStatic<AndroidJavaObject>("currentActivity");

            if (onInitCallback != null)
                onInitCallback(true, string.Empty);
        }

        public override void StartService()
        {
            controllerClass.CallStatic("SetHostName", pluginData.URL, PING_PORT);
            controllerClass.CallStatic("StartService", currentActivity, string.Empty, string.Empty);
        }

        public override void StopService()
        {
            controllerClass.CallStatic("StopService");
        }

        public override int GetPingDelay()
        {
            return controllerClass.CallStatic<int>("GetPingDelay");
        }

        /// <summary>
        /// Reads a fresh delay and counts it as done unless it is one of the three error codes, so
        /// any other value, even another negative one, reads as done.
        /// </summary>
        public override bool IsDone()
        {
            int ping = GetPingDelay();
            return ping != ERROR_CANNOT_RESOLVE_HOST_NAME &&
                   ping != ERROR_CANNOT_CHECK_AVAILABILITY &&
                   ping != ERROR_CANNOT_PING_ADDRESS;
        }
    }
}
