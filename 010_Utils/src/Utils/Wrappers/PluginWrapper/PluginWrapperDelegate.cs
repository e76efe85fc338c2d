/*
 * Holds the plugin init callback signature: a success flag plus an error description string.
 */
using System;

namespace Utils.Wrappers.PluginWrapper
{
    public static class PluginWrapperDelegate
    {
        public delegate void OnInitDelegate(Boolean success, String errorDesc);
    }
}
