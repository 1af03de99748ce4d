using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Processors;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces
{
    /// <summary>
    /// Провайдер конкатенаторов
    /// </summary>
    public interface IConcatenatorProvider
    {
        /// <summary>
        /// Возвращает конкатенатор
        /// </summary>
        /// <returns></returns>
        IConcatenator CreateConcatenator();
    }
}
