using System.Threading;
using System.Threading.Tasks;

namespace GARVOLIX.Utils
{
    public static class TaskHelper
    {
        /// <summary>
        /// A task already completed with the value, for async methods that have their answer at once.
        /// </summary>
        public static Task<T> InTask<T>(T value)
        {
            return Task.FromResult(value);
        }

        /// <summary>
        /// A task that completes after the given milliseconds, or is cancelled with the token.
        /// </summary>
        public static Task DelayTask(int milliseconds, CancellationToken token)
        {
            return Task.Delay(milliseconds, token);
        }
    }
}
