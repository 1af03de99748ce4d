/*
 * Static entry point for export logging that prefixes each message with "EXPORT: " and forwards it
 * to the shared Logger. Debug messages are written when the server node's Export_IsLogging
 * parameter is on, while Info and Error messages are written unconditionally. IsLogging is read
 * from the parameters on every call and is not cached, and FFmpegProcess also uses it to decide
 * whether ffmpeg should write reports.
 */
using GARVOLIX.TaskServer.Core;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Logger
{
    class ExportLogger
    {
        const string LogPrefix = "EXPORT: ";

        /// <summary>
        /// A single private instance backs the static methods. The private constructor means no
        /// other instance can be created.
        /// </summary>
        static readonly ExportLogger Instance = new ExportLogger();

        public static bool IsLogging
        {
            get { return ServerNodeParameters.Instance.Export_IsLogging; }
        }
        public static void Info(string message, params object[] pars)
        {
            Instance.WriteInfo(message, pars);
        }
        public static void Debug(string message, params object[] pars)
        {
            if (IsLogging)
            {
                Instance.WriteDebug(message, pars);
            }
        }
        public static void Error(string message, params object[] pars)
        {
            Instance.WriteError(message, pars);
        }

        private ExportLogger() { }

        private void WriteInfo(string message, params object[] pars)
        {
            Utils.Logger.Logger.Info(LogPrefix + message, pars);
        }

        private void WriteDebug(string message, params object[] pars)
        {
            Utils.Logger.Logger.Debug(LogPrefix + message, pars);
        }

        private void WriteError(string message, params object[] pars)
        {
            Utils.Logger.Logger.Error(LogPrefix + message, pars);
        }
    }
}
