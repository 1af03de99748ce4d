namespace GARVOLIX.Synchronization.Logger
{
    /// <summary>
    /// Messages are templates filled from pars. The strategy passes resource strings with arguments
    /// such as table and column names.
    /// </summary>
    public interface ISyncLogger
    {
        /// <summary>
        /// Record error messages.
        /// </summary>
        /// <param name="message">Message template</param>
        /// <param name="pars">Patterns of the message</param>
        void Error(string message, params object[] pars);

        /// <summary>
        /// Record debug messages.
        /// </summary>
        /// <param name="message">Message template</param>
        /// <param name="pars">Patterns of the message</param>
        void Debug(string message, params object[] pars);
    }
}
