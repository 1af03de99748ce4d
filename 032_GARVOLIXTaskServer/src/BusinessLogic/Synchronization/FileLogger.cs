/*
 * Forwards the synchronization code's error and debug calls, with message and format arguments
 * unchanged, to the static Utils logger.
 */
using GARVOLIX.Synchronization.Logger;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.BusinessLogic.Synchronization
{
    public class FileLogger : ILogger
    {
        public void Error(string message, params object[] pars)
        {
            Utils.Logger.Logger.Error(message, pars);
        }

        public void Debug(string message, params object[] pars)
        {
            Utils.Logger.Logger.Debug(message, pars);
        }
    }
}
