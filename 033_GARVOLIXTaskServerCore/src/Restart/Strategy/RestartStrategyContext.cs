/*
 * Picks the restart strategy from the data: a service stop/start when IsService is set, otherwise
 * a console kill-and-relaunch.
 */
using GARVOLIX.TaskServer.Core.Restart.Data;

namespace GARVOLIX.TaskServer.Core.Restart.Strategy
{
    public class RestartStrategyContext
    {
        public static RestartStrategy GetStrategy(RestartData restartData)
        {
            if (restartData.IsService)
            {
                return new RestartServiceStrategy(restartData);
            }
            return new RestartConsoleStrategy(restartData);
        }
    }
}
