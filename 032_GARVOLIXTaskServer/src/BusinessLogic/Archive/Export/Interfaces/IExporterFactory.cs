using GARVOLIX.MarshalObjects.Marshal.Export;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces
{
    /// <summary>
    /// Интерфейс фабрики экспортера
    /// </summary>
    public interface IExporterFactory
    {
        /// <summary>
        /// Создаёт экспортер
        /// </summary>
        /// <param name="inputPack">Задача на экспорт</param>
        /// <returns>Экспортер</returns>
        IExporter CreateExporter(MarshalPackInfoBase inputPack);
    }
}
