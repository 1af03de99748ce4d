using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Info;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces
{
    /// <summary>
    /// Интерфейс для элемента вывода этапа экспорта
    /// </summary>
    internal interface IExportElement
    {
        /// <summary>
        /// Тип элемента
        /// </summary>
        ExportElementType ElementType { get; }
    }
}
