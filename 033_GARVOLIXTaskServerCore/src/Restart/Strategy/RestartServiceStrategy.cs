/*
 * Restarts a Windows service by name: it stops the service, waits for Stopped, then starts it and
 * waits for Running, with both waits together bounded by the shared timeout. Errors, including a
 * wait that times out, are logged and not rethrown.
 */
using System;
using System.ServiceProcess;
using GARVOLIX.TaskServer.Core.Restart.Data;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.Core.Restart.Strategy
{
    public class RestartServiceStrategy : RestartStrategy
    {
        public RestartServiceStrategy(RestartData restartData) : base(restartData)
        {
        }

        public override void Execute()
        {
            try
            {
                using (var service = new ServiceController(_restartData.Application))
                {
                    // Environment.TickCount gives milliseconds, so the difference between the two
                    // readings is the time spent stopping.
                    int millisec1 = Environment.TickCount;
                    TimeSpan timeout = TimeSpan.FromMilliseconds(TimeoutMilliseconds);

                    service.Stop();
                    service.WaitForStatus(ServiceControllerStatus.Stopped, timeout);

                    // count the rest of the timeout
                    int millisec2 = Environment.TickCount;
                    // Example: with the 600,000 ms budget, a stop that took 45,000 ms leaves
                    // 555,000 ms for the start wait.
                    timeout = TimeSpan.FromMilliseconds(TimeoutMilliseconds - (millisec2 - millisec1));

                    service.Start();
                    // A timeout here throws and is caught below, leaving the service possibly
                    // still starting.
                    service.WaitForStatus(ServiceControllerStatus.Running, timeout);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(Resource.RestartServiceStrategy_ErrorRestartingService);
                Logger.Error(ex.Message);
                Logger.Error(ex.StackTrace);
            }
        }
    }
}
