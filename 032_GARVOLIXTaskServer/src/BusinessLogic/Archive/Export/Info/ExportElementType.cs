namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Info
{
    /// <summary>
    /// Тип для элемента вывода этапа экспорта
    /// </summary>
    public enum ExportElementType : byte
    {
        /// <summary>
        /// Файл для дальнейшей обработки
        /// </summary>
        File = 0x00,

        /// <summary>
        /// Спецэлемент, который указывает этапу, что нужно освободить время выполнения (даже если файлов на входе недостаточно для обработки)
        /// </summary>
        Yield = 0x40,

        /// <summary>
        /// Спецэлемент, который указывает, что этап выполнен полностью и преждевременный выход успешный
        /// </summary>
        CompleteCommand = 0x80
    }
}
