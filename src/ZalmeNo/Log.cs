/*
 * Static wrappers that pass messages, and optionally an exception, to one log4net logger named
 * "ZalmeNo".
 */
using System;
using log4net;

namespace ZalmeNo
{
    /// <summary>
    /// The project's log, on log4net's logger "ZalmeNo".
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// Created once, when the class is first used; the assembly argument picks the log4net
        /// repository in which the name is looked up.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(Log).Assembly, "ZalmeNo");

        public static void Debug(object msg)
        {
            log.Debug(msg);
        }

        public static void Info(object msg)
        {
            log.Info(msg);
        }

        public static void Warn(object msg)
        {
            log.Warn(msg);
        }

        public static void Error(object msg)
        {
            log.Error(msg);
        }

        public static void Error(object msg, Exception e)
        {
            log.Error(msg, e);
        }
    }
}
