namespace GARVOLIX.MediaSource.MediaSources
{
    /// <summary>
    /// Статусы объекта работы с плеером
    /// </summary>
    public enum MediaSourceStatus
    {
        /// <summary>
        /// Открывается
        /// </summary>        
        Opening,
        /// <summary>
        /// Проигрывается
        /// </summary>        
        Playing,
        /// <summary>
        /// Буферизуется
        /// </summary>        
        Buffering,
        /// <summary>
        /// Остановлен, но открыт
        /// </summary>        
        Stopped,
        /// <summary>
        /// Пауза
        /// </summary>        
        Paused,
        /// <summary>
        /// Закрыт
        /// </summary>        
        Closed,
        /// <summary>
        /// Ошибка
        /// </summary>
        Error,
        /// <summary>
        /// Переподключение
        /// </summary>
        Reconnection,

        /// <summary>
        /// Отображается один кадр
        /// </summary>
        SingleFramePlayback
    }
}
