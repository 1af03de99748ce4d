namespace GARVOLIX.TaskServer.Core.Tasks.Queue
{
    /// <summary>
    /// Priority of a task put in the queue.
    /// </summary>
    public enum TaskPriority
    {
        High
    }
}
