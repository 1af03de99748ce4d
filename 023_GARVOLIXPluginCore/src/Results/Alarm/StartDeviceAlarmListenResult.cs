using System;

using GARVOLIX.PluginCore.Info.Alarm;

namespace GARVOLIX.PluginCore.Results.Alarm
{
    /// <summary>
    /// Класс результата выполнения команды прослушивания тревог от устройства
    /// </summary>
    [Serializable]
    public class StartDeviceAlarmListenResult: BaseInformationResult 
    {
        /// <summary>
        /// Информация о результате запуска прослушивания тревог
        /// </summary>
        public StartDeviceAlarmListenInfo ListenInfo { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="listenInfo">Информация о результате запуска прослушивания тревог</param>
        /// <param name="executeResult">Результат выполнения</param>
        public StartDeviceAlarmListenResult(StartDeviceAlarmListenInfo listenInfo, TaskExecuteResult executeResult)
            : base(executeResult)
        {
            // Carries the request info back together with the execution outcome held by the base
            // class.
            ListenInfo = listenInfo;
        }
    }
}
