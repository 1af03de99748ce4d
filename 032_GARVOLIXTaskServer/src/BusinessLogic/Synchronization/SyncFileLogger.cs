/*
 * Implements ISyncLogger by forwarding each error and debug message, with its format arguments
 * unchanged, to the shared static Logger.
 */
using GARVOLIX.Synchronization.Logger;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.BusinessLogic.Synchronization
{
    public class SyncFileLogger : ISyncLogger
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
