/*
 * Restarts a console program by killing the process with the stored id, then launching the stored
 * application path again. Any exception, such as an id with no running process, is logged as an
 * error and not rethrown, so no new instance is launched.
 */
using System;
using System.Diagnostics;
using GARVOLIX.TaskServer.Core.Restart.Data;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.Core.Restart.Strategy
{
    public class RestartConsoleStrategy : RestartStrategy
    {
        public RestartConsoleStrategy(RestartData restartData) : base(restartData)
        {
        }

        public override void Execute()
        {
            try
            {
                var process = System.Diagnostics.Process.GetProcessById(_restartData.IdProcess);
                process.Kill();
                // The result of the wait is not checked, so the launch goes ahead after at most
                // the shared timeout whether or not the old process has exited.
                process.WaitForExit(TimeoutMilliseconds);

                var processStart = new System.Diagnostics.Process { StartInfo = { FileName = _restartData.Application} };
                processStart.Start();
            }
            catch (Exception ex)
            {
                Logger.Error(Resource.RestartConsoleStrategy_ErrorRestartingConsole);
                Logger.Error(ex.Message);
                Logger.Error(ex.StackTrace);
            }
        }
    }
}
