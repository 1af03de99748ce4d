using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Processors;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces
{
    /// <summary>
    /// Провайдер резаков
    /// </summary>
    public interface ICutterProvider
    {
        /// <summary>
        /// Возвращает резак
        /// </summary>
        /// <returns></returns>
        ICutter CreateCutter();
    }
}
