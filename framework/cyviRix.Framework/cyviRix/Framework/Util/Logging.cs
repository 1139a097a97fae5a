using System;
using log4net;
using log4net.Core;

namespace cyviRix.Framework.Util
{
    /// <summary>
    /// The product's log4net loggers (missing framework class, written from its callers).
    /// </summary>
    public static class Logging
    {
        public static ILog MyLogger
        {
            get { return LogManager.GetLogger("cyviRix"); }
        }

        public static ILog MyAppLogger
        {
            get { return LogManager.GetLogger("cyviRix.AppServer"); }
        }

        public static ILog GetDefaultLogger()
        {
            return MyLogger;
        }

        public static ILog GetLogger(string name)
        {
            return LogManager.GetLogger(name);
        }

        /// <summary>
        /// The named logger, set to log from the given level up.
        /// </summary>
        public static ILog GetLogger(string name, Level level)
        {
            ILog log = LogManager.GetLogger(name);
            ((log4net.Repository.Hierarchy.Logger)log.Logger).Level = level;
            return log;
        }

        public static void LogMessage(ILog logger, string message)
        {
            logger.Info(message);
        }

        public static void LogWarning(ILog logger, string message)
        {
            logger.Warn(message);
        }

        public static void LogError(ILog logger, string message)
        {
            logger.Error(message);
        }

        /// <summary>
        /// A message holding {0} (and {1}) gets the exception's message (and stack trace) in their place.
        /// </summary>
        public static void LogException(ILog logger, string message, Exception ex)
        {
            logger.Error(message.Contains("{0}") ? string.Format(message, ex.Message, ex.StackTrace) : message, ex);
        }

        public static void LogException(string message, Exception ex)
        {
            LogException(MyLogger, message, ex);
        }
    }
}
