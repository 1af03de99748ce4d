namespace GARVOLIX.TaskClient.Tasks.Export
{
    /// <summary>
    /// Запустить обработку
    /// </summary>
    public interface IStartExportQueue
    {
        /// <summary>
        /// Запустить обработку
        /// </summary>
        void Start();
    }
}
