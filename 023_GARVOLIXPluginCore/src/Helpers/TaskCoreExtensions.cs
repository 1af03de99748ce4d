/*
 * Wraps a value in an already completed Task<T>. FromResult ignores the task it is called on and
 * uses only value.
 */
using System.Threading.Tasks;


namespace GARVOLIX.PluginCore.Helpers
{
    public static class TaskCoreExtensions
    {
        public static Task<T> FromResult<T>(this Task<T> task, T value)
        {
            var taskCompletionSource = new TaskCompletionSource<T>();
            taskCompletionSource.SetResult(value);
            return taskCompletionSource.Task;
        }

        public static Task<T> InTask<T>(this T value)
        {
            var taskCompletionSource = new TaskCompletionSource<T>();
            taskCompletionSource.SetResult(value);
            return taskCompletionSource.Task;
        }
    }
}
