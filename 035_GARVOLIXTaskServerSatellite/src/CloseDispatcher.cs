/*
 * Periodically checks this process's private memory and thread count, and kills the process when
 * either one crosses its limit. The single shared instance creates a recurring task with a
 * 300-second period when it is constructed, but no check runs until Start is called. Each check
 * logs the process id and its figures. Any exception during a check is caught and logged at debug
 * level.
 */
using System;
using System.Diagnostics;
using NLog;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.TaskServer.Satellite
{
    public class CloseDispatcher
    {
        public static readonly CloseDispatcher Instance = new CloseDispatcher();

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly RecurrentTask _taskCheckMemory;

        private CloseDispatcher()
        {
            _taskCheckMemory = new RecurrentTask(TimeSpan.FromSeconds(300), ExecuteCheckMemory,
                "execute check memory for close", true);
        }

        public void Start()
        {
            _taskCheckMemory.Start();
        }

        private void ExecuteCheckMemory()
        {
            try
            {
                var pc = Process.GetCurrentProcess();

                var totalBytesOfMemoryUsed = pc.PrivateMemorySize64;
                var totalThreads = pc.Threads.Count;
                // Either condition alone triggers the kill. The thread test is strict, so 300
                // threads pass and 301 trigger it.
                if (totalBytesOfMemoryUsed >= ServerNodeParameters.Instance.MemoryMbBeforeRestart || totalThreads > 300)
                {
                    // Dividing by 1024 affects only the logged figure. For example, 524288000
                    // bytes is logged as 512000kb.
                    Logger.Debug(Resource.CloseDispatcher_ClosingProcess +
                        "Id proccess : {0}, totalBytesOfMemoryUsed: {1}kb, totalThreads: {2}", pc.Id,
                        totalBytesOfMemoryUsed/1024, totalThreads);
                    pc.Kill();
                }
                Logger.Debug("Id proccess : {0}, totalBytesOfMemoryUsed: {1}kb, totalThreads: {2}", pc.Id,
                             totalBytesOfMemoryUsed/1024, totalThreads);
            }
            catch (Exception e)
            {
                Logger.Debug(e.Message);
                Logger.Debug(e.StackTrace);
            }
        }
    }
}
