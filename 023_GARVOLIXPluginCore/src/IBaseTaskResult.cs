using GARVOLIX.PluginCore.Results;

namespace GARVOLIX.PluginCore
{
    /// <summary>
    /// Базовый результат выполнения задачи
    /// </summary>
    public interface IBaseTaskResult
    {
        /// <summary>
        /// Результат выполнения
        /// </summary>
        TaskExecuteResult ExecuteResult { get; }
    }
}
