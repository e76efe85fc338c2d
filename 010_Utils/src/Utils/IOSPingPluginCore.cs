/*
 * Measures ping with Unity's Ping class, which is created lazily from pluginData.URL on first
 * access of PingService and then reused, so every reading comes from that one Ping. While the
 * device reports no internet reachability, no Ping is made and each access tries again. Meanwhile
 * GetPingDelay returns -1 and IsDone returns false. Every call logs what it reads.
 */
using UnityEngine;

namespace Utils
{
    public class IOSPingPluginCore : AbstractPingPluginCore
    {
        private Ping mPingService;
        
        /// <summary>
        /// pluginData must be set before the first access, since the Ping is built from its URL.
        /// </summary>
        private Ping PingService
        {
            get
            {
                if (mPingService == null)
                {
                    if (Application.internetReachability != NetworkReachability.NotReachable)
                    {
                        mPingService = new Ping(pluginData.URL);
                        DebugExtension.Log("Ping Wrapper : GetInstance : Internet Reachable by ip : " + mPingService.ip);
                    } else {
                        DebugExtension.Log("Ping Wrapper : GetInstance : Internet Not Reachable by ip : " + pluginData.URL);
                        mPingService = null;
                    }
                }

                return mPingService;
            }
        }
        
        public override void Init(PingPluginData data, System.Action<bool, string> onInitCallback)
        {
            pluginData = data;

            // The null check goes through the getter, so Init already creates and starts the Ping
            // when the network is reachable.
            if(PingService != null)
            {
                bool isDone = PingService.isDone;
            }

            DebugExtension.Log("Ping Wrapper : init : ip : " + pluginData.URL);
        }

        public override int GetPingDelay()
        {
            if(PingService != null)
            {
                DebugExtension.Log("Ping Wrapper : GetPingDelay : " + PingService.time);
                return PingService.time;
            }

            DebugExtension.Log("Ping Wrapper : GetPingDelay : " + (-1));
            return -1;
        }

        public override bool IsDone()
        {
            if(PingService != null)
            {
                DebugExtension.Log("Ping Wrapper : isDone : " + PingService.isDone);
                return PingService.isDone;
            }

            DebugExtension.Log("Ping Wrapper : isDone : " + false);
            return false;
        }
    }
}
