namespace GARVOLIX.TaskServer.Core.Tasks.Queue
{
    /// <summary>
    /// State of a task in the queue, from waiting to done.
    /// </summary>
    public enum TaskState
    {
        NonStarted,
        PrepareStart,
        Started,
        Executed,
        ExecutedWithError,
        Aborted
    }
}
