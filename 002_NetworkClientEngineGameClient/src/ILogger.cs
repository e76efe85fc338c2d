/*
 * Declares the logging contract for Info, Warnign, Debug and Error, each as a plain-message method
 * and a format method taking a params argument array.
 */
namespace Network.ClientEngine.GameClient
{
    public interface ILogger
    {
        void LogInfo(string message);

        void LogFormatInfo(string format, params object[] param);

        void LogWarnign(string message);

        void LogFormatWarnign(string message, params object[] param);
        
        void LogDebug(string message);

        void LogFormatDebug(string message, params object[] param);

        void LogError(string message);

        void LogFormatError(string message, params object[] param);
    }
}
