/*
 * Each call fetches a log4net logger for the source and forwards the message, with its exception
 * where one is given, at the level that the method names.
 */
using System;
using log4net;

namespace Belveren.Platform.Util
{
    /// <summary>Logs through log4net, under the name of the source's type.</summary>
    public static class BelverenLogger
    {
        private static ILog Log(object source)
        {
            // A Type source names the logger itself, for static callers; an instance names it by
            // its runtime type; null falls back to BelverenLogger.
            return LogManager.GetLogger(source as Type ?? (source == null ? typeof(BelverenLogger) : source.GetType()));
        }

        public static void Debug(object source, object message) { Log(source).Debug(message); }
        public static void Debug(object source, string message, Exception ex) { Log(source).Debug(message, ex); }
        public static void Info(object source, string message, Exception ex) { Log(source).Info(message, ex); }
        public static void Error(object source, string message) { Log(source).Error(message); }
        public static void Error(object source, string message, Exception ex) { Log(source).Error(message, ex); }
        public static void Fatal(object source, string message, Exception ex) { Log(source).Fatal(message, ex); }
    }
}
