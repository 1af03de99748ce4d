/*
 * Base for restart strategies: holds the restart data and a 600,000 ms (ten-minute) timeout that
 * subclasses use when waiting, and declares Execute.
 */
using GARVOLIX.TaskServer.Core.Restart.Data;

namespace GARVOLIX.TaskServer.Core.Restart.Strategy
{
    public abstract class RestartStrategy
    {
        protected const int TimeoutMilliseconds = 600000;
        protected readonly RestartData _restartData;

        protected RestartStrategy(RestartData restartData)
        {
            _restartData = restartData;
        }

        public abstract void Execute();
    }
}
