/*
 * Builds and starts a plugin core: a subclass picks the core for the current platform, and Init
 * hands it the data and callback, then returns it.
 */
using System;
using Utils.Wrappers.PluginWrapper.Core;

namespace Utils.Wrappers.PluginWrapper
{
    public abstract class AbstractPluginInitializer<DataType>
    {
        protected AbstractPluginInitializer()
        {
        }

        public AbstractPluginCore<DataType> Init(DataType data, Action<bool, string> onInitCallback)
        {
            var pluginCore = GetCoreByPlatform();
            pluginCore.Init(data, onInitCallback);

            return pluginCore;
        }

        protected abstract AbstractPluginCore<DataType> GetCoreByPlatform();
    }
}
