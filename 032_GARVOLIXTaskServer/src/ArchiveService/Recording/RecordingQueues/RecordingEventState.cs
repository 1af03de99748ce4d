namespace GARVOLIX.TaskServer.ArchiveService.Recording.RecordingQueues
{
    /// <summary>
    /// Состояние записи в очереди
    /// </summary>
    enum RecordingEventState
    {
        /// <summary>
        /// Добавление или обновление
        /// </summary>
        AddOrUpdate,

        /// <summary>
        /// Удаление
        /// </summary>
        Remove
    }
}
