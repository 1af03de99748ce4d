namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export
{
    /// <summary>
    /// Тип стадии экспорта. Используется в статистике экспорта
    /// </summary>
    public enum ExportStage
    {
        /// <summary>
        /// Стадия скачивания
        /// </summary>
        Downloading,

        /// <summary>
        /// Стадия обработки после скачивания (нарезка или конкатенация)
        /// </summary>
        Processing
    }
}
