/*
 * Runs a plugin's setup once: Init gets an initializer and the data from the subclass, keeps the
 * core it returns and sets IsInit.
 */
using System;
using System.ComponentModel;
using Utils.Wrappers.PluginWrapper.Core;

namespace Utils.Wrappers.PluginWrapper
{
    public abstract class AbstractPluginWrapper<CoreType, DataType>
        where CoreType : AbstractPluginCore<DataType>
    {
        /// <summary>
        /// Static, so it is shared by all wrappers with the same type arguments; only the first of
        /// them to call Init gets a Core.
        /// </summary>
        [DefaultValue(false)]
        public static bool IsInit { get; private set; }

        protected CoreType Core { get; private set; }

        protected AbstractPluginWrapper()
        {
        }

        public void Init(Action<bool, string> onInitCallback)
        {
            if (IsInit)
            {
                return;
            }

            Core = (CoreType)GetInitializer().Init(GetPluginData(), onInitCallback);
            // Set no matter what flag the callback reports.
            IsInit = true;
        }

        protected abstract AbstractPluginInitializer<DataType> GetInitializer();

        protected abstract DataType GetPluginData();
    }
}
