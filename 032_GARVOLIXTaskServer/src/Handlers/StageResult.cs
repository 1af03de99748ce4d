namespace GARVOLIX.TaskServer.Handlers
{
    /// <summary>
    /// Stage ids the server handlers report through a task's progress; each task class lists the
    /// same ids as its own StageStart/StageNext/StageEnd/StageError constants.
    /// </summary>
    public static class StageResult
    {
        public const string Start = "StageStart";

        public const string Next = "StageNext";

        public const string End = "StageEnd";

        public const string Error = "StageError";
    }
}
