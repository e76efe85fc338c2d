/*
 * Abstract logger; the most recently constructed instance of any subclass becomes the shared
 * default that GetDefaultLogger returns.
 */
using System;

namespace Network.Common
{
    public abstract class Logger
    {
        protected static Logger sLogger;

        protected Logger()
        {
            sLogger = this;
        }

        public abstract void Log(string message);
        public abstract void LogFormat(string format, params object[] data);

        /// <summary>
        /// Returns null until some subclass instance has been constructed.
        /// </summary>
        public static Logger GetDefaultLogger()
        {
            return sLogger;
        }

        /// <summary>
        /// Only one level of inner exception is logged; without one, the output ends in ". ", for
        /// example "Timeout. ".
        /// </summary>
        public void LogException(Exception e)
        {
            LogFormat("{0}. {1}", e.Message, e.InnerException != null ? e.InnerException.Message : "");
        }
    }
}
