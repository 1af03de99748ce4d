using System;

using GARVOLIX.PluginCore.Info.DeviceSearch;

namespace GARVOLIX.PluginCore.Results.DeviceSearch
{
    /// <summary>
    /// Результат запуска прослушивания поиска устройств
    /// </summary>
    [Serializable]
    public class StartDeviceSearchResult : BaseInformationResult 
    {
        /// <summary>
        /// Информация о команде инициализации поиска устройств
        /// </summary>
        public StartDeviceSearchInfo StartInfo { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="startInfo">Информация о команде инициализации поиска устройств</param>
        /// <param name="executeResult">Результат выполнения</param>
        public StartDeviceSearchResult(StartDeviceSearchInfo startInfo, TaskExecuteResult executeResult)
            : base(executeResult)
        {
            // The search start request is echoed back with the outcome held by the base class.
            StartInfo = startInfo;
        }
    }
}
