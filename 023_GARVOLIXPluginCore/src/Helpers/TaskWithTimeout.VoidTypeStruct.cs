namespace GARVOLIX.PluginCore.Helpers
{
    public static partial class TaskWithTimeout
    {
        /// <summary>
        /// Result type of the completion source behind a plain Task: it carries no value.
        /// </summary>
        private struct VoidTypeStruct
        {
        }
    }
}
