/*
 * Filters log calls by one fixed level: each public method forwards to its abstract DoLog
 * counterpart, which a subclass supplies, only when LogLevel equals that method's severity or is
 * Verbose. So a level enables just its own severity, never those listed near it.
 */
namespace Network.ClientEngine.GameClient
{
    public abstract class Logger : ILogger
    {
        /// <summary>
        /// Order here has no effect on filtering; the checks are equality tests, so Error does not
        /// include Warnign or Debug.
        /// </summary>
        public enum Level
        {
            Info,
            Warnign,
            Debug,
            Error,
            Verbose
        }

        /// <summary>
        /// Only the constructor sets it, and subclasses cannot, so the filter stays fixed for the
        /// object's lifetime.
        /// </summary>
        public Level LogLevel { get; private set; }

        protected Logger(Level level)
        {
            LogLevel = level;
        }

        protected abstract void DoLogInfo(string message);
        public void LogInfo(string message)
        {
            // Example: a logger built with Level.Warnign skips this call, while Level.Info or
            // Level.Verbose forwards the message unchanged.
            if (LogLevel == Level.Info || LogLevel == Level.Verbose)
                DoLogInfo(message);
        }

        protected abstract void DoLogFormatInfo(string message, object[] param);
        public void LogFormatInfo(string format, params object[] param)
        {
            if (LogLevel == Level.Info || LogLevel == Level.Verbose)
                DoLogFormatInfo(format, param);
        }

        protected abstract void DoLogWarning(string message);
        public void LogWarnign(string message)
        {
            if (LogLevel == Level.Warnign || LogLevel == Level.Verbose)
                DoLogWarning(message);
        }

        protected abstract void DoLogFormatWarning(string message, object[] param);
        public void LogFormatWarnign(string message, params object[] param)
        {
            if (LogLevel == Level.Warnign || LogLevel == Level.Verbose)
                DoLogFormatWarning(message, param);
        }

        protected abstract void DoLogDebug(string message);
        public void LogDebug(string message)
        {
            if (LogLevel == Level.Debug || LogLevel == Level.Verbose)
                DoLogDebug(message);
        }

        protected abstract void DoLogFormatDebug(string message, object[] param);
        public void LogFormatDebug(string message, params object[] param)
        {
            if (LogLevel == Level.Debug || LogLevel == Level.Verbose)
                DoLogFormatDebug(message, param);
        }

        protected abstract void DoLogError(string message);
        public void LogError(string message)
        {
            if (LogLevel == Level.Error || LogLevel == Level.Verbose)
                DoLogError(message);
        }

        protected abstract void DoLogFormatError(string message, object[] param);
        public void LogFormatError(string message, params object[] param)
        {
            // Format and arguments pass through unformatted; applying them is left to the
            // subclass's DoLogFormatError.
            if (LogLevel == Level.Error || LogLevel == Level.Verbose)
                DoLogFormatError(message, param);
        }
    }
}
