using cyviRix.Framework.Util;
using cyviRix.Prm.BusinessObject;
using log4net;
using log4net.Core;
using Neo.Core;

namespace cyviRix.FrameworkBO.ServerLogging.NotificationLogging
{
    /// <summary>
    /// The log4net logger of the server's notification logging (missing framework class, written from its callers).
    /// </summary>
    public static class Log4NetNotificationLogger
    {
        /// <summary>
        /// The logger of that name, at the level named by the product parameter of that name (e.g. "DEBUG");
        /// without an active parameter it keeps its configured level.
        /// </summary>
        public static ILog CreateWithLoggingLevel(ObjectContext oc, string loggerName)
        {
            ListProductParameter parameter = new ListProductParameterFactory(oc).FindFirst("ParameterName = {0} AND Inactive = {1}", loggerName, false);
            Level level = parameter == null ? null : LogManager.GetRepository().LevelMap[parameter.StringValue ?? string.Empty];
            return level == null ? Logging.GetLogger(loggerName) : Logging.GetLogger(loggerName, level);
        }
    }
}
