namespace GARVOLIX.TaskServer.ArchiveService.Recording.RecordingStrategy
{
    /// <summary>
    ///     Стадии работы потока записи
    /// </summary>
    internal enum RecordingStrategyState
    {
        /// <summary>
        ///     Поток был создан, но не запущен
        /// </summary>
        Create = 0,

        /// <summary>
        ///     Поток был запущен, начал заполнять очереди и только что начал работу
        /// </summary>
        Started = 1,

        /// <summary>
        ///     Программа подгатавливает данные для записи
        /// </summary>
        Recording = 2,

        /// <summary>
        ///     Программа остановилась
        /// </summary>
        Stopped = 3,

        /// <summary>
        ///     Поток был принудительно остановлен. Происходит чистка внутренних структур, данные в порядке
        /// </summary>
        Aborting = 4,

        /// <summary>
        ///     Поток был принудительно остановлен. Чистка данных закончена, разрешен рестарт записи
        /// </summary>
        Aborted = 5,

        /// <summary>
        ///     Поток так и не был запущен и уже остановился
        /// </summary>
        NotStarted = 6,

        /// <summary>
        ///     Поток остановился по причине, так как что-то пошло не так
        /// </summary>
        Error = 7,

        /// <summary>
        ///     Поток не удалось сразу прицепить по причине, что потока нет
        /// </summary>
        LostThread = 8,

        /// <summary>
        ///     Поток по какой-то причине сменил файл на диске
        /// </summary>
        ChangeFileOnDisk = 9,

        /// <summary>
        ///     Поток был смещен к новому треду из-за того, что записалась нумерация
        /// </summary>
        ChangeThread = 10,

        /// <summary>
        ///     Поток был аварийно перезапущен
        /// </summary>
        Restart = 11
    }
}
