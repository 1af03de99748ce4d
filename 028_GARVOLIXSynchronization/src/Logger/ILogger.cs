/*
 * Declares error and debug logging calls, each taking a message plus optional extra arguments.
 */
namespace GARVOLIX.Synchronization.Logger
{
    public interface ILogger
    {
        void Error(string message, params object[] pars);

        void Debug(string message, params object[] pars);
    }
}
