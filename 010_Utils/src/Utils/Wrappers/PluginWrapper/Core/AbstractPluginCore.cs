/*
 * Base for a plugin core whose Init takes the data and a callback with a flag and a message.
 */
using System;

namespace Utils.Wrappers.PluginWrapper.Core
{
    public abstract class AbstractPluginCore<TDataType>
    {
        protected AbstractPluginCore()
        {
        }

        public abstract void Init(TDataType data, Action<bool, string> onInitCallback);
    }
}
