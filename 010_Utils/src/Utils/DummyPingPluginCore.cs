/*
 * Ping core that measures nothing: Init stores the data and reports success at once when a
 * callback is given, GetPingDelay always returns 0 and IsDone always returns true.
 */
using UnityEngine;

namespace Utils
{
    public class DummyPingPluginCore : AbstractPingPluginCore
    {
        public override int GetPingDelay()
        {
            return 0;
        }
        
        public override void Init(PingPluginData data, System.Action<bool, string> onInitCallback)
        {
            pluginData = data;

            if(onInitCallback != null)
                onInitCallback(true, string.Empty);
        }
        
        public override bool IsDone()
        {
            return true;
        }
    }
}
