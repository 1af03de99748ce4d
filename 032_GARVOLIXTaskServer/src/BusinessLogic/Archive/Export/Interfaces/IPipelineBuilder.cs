using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces
{
    /// <summary>
    /// Интерфейс построителя конвеера
    /// </summary>
    internal interface IPipelineBuilder
    {
        /// <summary>
        /// Подготавливает конвеер для канала
        /// </summary>
        /// <param name="channel">Камера</param>
        /// <param name="eventStart">Начало события, от которого запрошен экспорт</param>
        /// <param name="eventEnd">конец события, от которого запрошен экспорт</param>
        /// <returns>Конвеер</returns>
        IPipeline BuildPipeline(MarshalChannel channel, System.DateTime eventStart, System.DateTime eventEnd);
    }
}
