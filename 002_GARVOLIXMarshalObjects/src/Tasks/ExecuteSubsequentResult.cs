namespace GARVOLIX.MarshalObjects.Tasks
{
    /// <summary>
    /// Возможные результаты выполнения
    /// <see cref="BizTask.ExecuteSubsequent"/>
    /// </summary>
    public enum ExecuteSubsequentResult
    {
        /// <summary>
        /// Нормальный результат выполнения
        /// </summary>
        Normal,
        /// <summary>
        /// Необходимо приостановить выполнение
        /// </summary>
        Frozen
    }
}
