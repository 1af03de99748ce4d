using System;
using System.Reflection;
using NLog;

namespace GARVOLIX.Utils.Logger
{
    /// <summary>
    /// The one program-wide log. Every part writes through these static methods; the lines go to
    /// NLog under one logger name (the program's own name unless the program sets another with
    /// <see cref="SetLoggerName"/> at start), so NLog's config decides where they land.
    /// </summary>
    public static class Logger
    {
        private static readonly object SyncRoot = new object();
        private static NLog.Logger _log = LogManager.GetLogger(DefaultLoggerName());

        private static string DefaultLoggerName()
        {
            var entry = Assembly.GetEntryAssembly();
            return entry != null ? entry.GetName().Name : AppDomain.CurrentDomain.FriendlyName;
        }

        /// <summary>
        /// Names the logger all further lines are written under (e.g. "InstallScripts").
        /// </summary>
        public static void SetLoggerName(string loggerName)
        {
            lock (SyncRoot)
                _log = LogManager.GetLogger(loggerName);
        }

        /// <summary>Writes an error line; with arguments the message is a format string.</summary>
        public static void Error(string message, params object[] args)
        {
            Log(LogLevel.Error, message, args);
        }

        /// <summary>Writes a warning line; with arguments the message is a format string.</summary>
        public static void Warn(string message, params object[] args)
        {
            Log(LogLevel.Warn, message, args);
        }

        /// <summary>Writes an information line; with arguments the message is a format string.</summary>
        public static void Info(string message, params object[] args)
        {
            Log(LogLevel.Info, message, args);
        }

        /// <summary>Writes a debug line; with arguments the message is a format string.</summary>
        public static void Debug(string message, params object[] args)
        {
            Log(LogLevel.Debug, message, args);
        }

        /// <summary>
        /// Writes a plain progress line (what the program is doing), at information level.
        /// </summary>
        public static void Write(string message, params object[] args)
        {
            Log(LogLevel.Info, message, args);
        }

        private static void Log(LogLevel level, string message, object[] args)
        {
            NLog.Logger log;
            lock (SyncRoot)
                log = _log;

            // Without arguments the text is written as it stands, braces and all.
            if (args == null || args.Length == 0)
                log.Log(level, message);
            else
                log.Log(level, message, args);
        }
    }
}
