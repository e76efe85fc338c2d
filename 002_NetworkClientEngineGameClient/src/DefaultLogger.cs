/*
 * Implements ILogger with empty method bodies, so every message and format argument it receives is
 * discarded without output.
 */
namespace Network.ClientEngine.GameClient
{
    /// <summary>
    /// Because format strings are never applied to their arguments, a malformed format passed here
    /// raises no error.
    /// </summary>
    internal class DefaultLogger : ILogger
    {

        public void LogInfo(string message)
        {

        }

        public void LogFormatInfo(string format, params object[] param)
        {
            
        }

        public void LogWarnign(string message)
        {
            
        }

        public void LogFormatWarnign(string message, params object[] param)
        {
           
        }

        public void LogDebug(string message)
        {
         
        }

        public void LogFormatDebug(string message, params object[] param)
        {
            
        }

        public void LogError(string message)
        {
         
        }

        public void LogFormatError(string message, params object[] param)
        {
           
        }
    }
}
