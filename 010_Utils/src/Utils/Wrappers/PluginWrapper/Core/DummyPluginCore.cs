/*
 * Core that ignores the data and calls the callback at once, inside Init, with true and an empty
 * message.
 */
namespace Utils.Wrappers.PluginWrapper.Core
{
    public class DummyPluginCore<TDataType> : AbstractPluginCore<TDataType>
    {
        public DummyPluginCore()
        {
        }

        public override void Init(TDataType data, System.Action<bool, string> onInitCallback)
        {
            onInitCallback(true, string.Empty);
        }
    }
}
