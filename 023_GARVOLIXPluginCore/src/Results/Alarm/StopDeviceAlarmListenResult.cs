using System;

using GARVOLIX.PluginCore.Info.Alarm;

namespace GARVOLIX.PluginCore.Results.Alarm
{
    /// <summary>
    /// Результат выполнения команды остановки прослушивания тревог
    /// </summary>
    [Serializable]
    public class StopDeviceAlarmListenResult : BaseInformationResult
    {
        /// <summary>
        /// Информация о результате остановки прослушивания тревог
        /// </summary>
        public StopDeviceAlarmListenInfo ListenInfo { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="listenInfo">Информация о результате остановки прослушивания тревог</param>
        /// <param name="executeResult">Результат выполнения</param>
        public StopDeviceAlarmListenResult(StopDeviceAlarmListenInfo listenInfo, TaskExecuteResult executeResult)
            : base(executeResult)
        {
            // Carries the request info back together with the execution outcome held by the base
            // class.
            ListenInfo = listenInfo;
        }
    }
}
