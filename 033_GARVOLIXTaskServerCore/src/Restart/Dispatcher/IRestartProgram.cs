namespace GARVOLIX.TaskServer.Core.Restart.Dispatcher
{
    /// <summary>
    /// A way to restart the running server program: RestartConsole starts it again as a console
    /// process, RestartService restarts its Windows service. RestartDispatcher holds the one the
    /// program was started as.
    /// </summary>
    public interface IRestartProgram
    {
        /// <summary>
        /// Starts GARVOLIX.ServerControl beside the server, which ends the server and starts it again.
        /// </summary>
        void Execute();
    }
}
