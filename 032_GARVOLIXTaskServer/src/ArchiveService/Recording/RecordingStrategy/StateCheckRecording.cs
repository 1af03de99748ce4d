namespace GARVOLIX.TaskServer.ArchiveService.Recording.RecordingStrategy
{
    /// <summary>
    ///     Итог проверки поступления данных потока записи.
    /// </summary>
    internal enum StateCheckRecording
    {
        /// <summary>
        ///     Данные поступают, запись продолжается
        /// </summary>
        Continue = 0,

        /// <summary>
        ///     Данных нет: поток перезапускается и подписка на него оформляется заново, текущий файл остается открытым
        /// </summary>
        NeedStartAndSubscribe = 1,

        /// <summary>
        ///     Данных нет: текущий файл закрывается, подписка на поток снимается, поток запускается заново
        /// </summary>
        NeedStartAndUnSubscribe = 2
    }
}
