/*
 * Watches this process's private memory and triggers a restart once it reaches a configured
 * threshold. The constructor starts a recurrent task that runs the check every 300 seconds.
 * GetInstance lazily creates one shared instance under a lock. RestartProgram must be assigned
 * before the threshold is reached, because the check calls its Execute, and any exception there is
 * only logged at debug level.
 */
using System;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.TaskServer.Core.Restart.Data;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.Core.Restart.Dispatcher
{
    public class RestartDispatcher
    {
        private static readonly object _lockInstance = new object();
        private static RestartDispatcher _instance;
        public static RestartDispatcher GetInstance()
        {
            lock (_lockInstance)
            {                
                return _instance ?? (_instance = new RestartDispatcher());
            }
        }

        private readonly RecurrentTask _taskCheckMemory;
        public IRestartProgram RestartProgram { get; set; }

        /// <summary>
        /// The constructor is public, so each direct construction starts its own memory-check timer
        /// besides the one owned by the shared instance.
        /// </summary>
        public RestartDispatcher()
        {            
            _taskCheckMemory = new RecurrentTask(TimeSpan.FromSeconds(300), ExecuteCheckMemory,
                "execute check memory for restart", true);
            _taskCheckMemory.Start();            
        }

        private void ExecuteCheckMemory()
        {
            try
            {
                var totalBytesOfMemoryUsed = System.Diagnostics.Process.GetCurrentProcess().PrivateMemorySize64;
                // Integer division truncates the logged value, e.g. 1,536,500 bytes is logged as
                // 1500kb.
                Logger.Debug("totalBytesOfMemoryUsed: {0}kb", totalBytesOfMemoryUsed/1024);
                // Below the threshold the tick ends quietly; at or above it, every later tick
                // calls the restart again until the process goes away.
                if (totalBytesOfMemoryUsed < ServerNodeParameters.Instance.MemoryMbBeforeRestart)
                {
                    return;
                }
                RestartProgram.Execute();
            }
            catch (Exception ex)
            {
                Logger.Debug(ex.Message);
                Logger.Debug(ex.StackTrace);
            }
        }
    }
}
