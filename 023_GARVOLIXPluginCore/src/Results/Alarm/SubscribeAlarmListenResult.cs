using System;

namespace GARVOLIX.PluginCore.Results.Alarm
{
    /// <summary>
    /// Результат подписки на прослушивание тревог
    /// </summary>
    [Serializable]
    public class SubscribeAlarmListenResult: BaseInformationResult 
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="executeResult">Результат выполнения</param>
        public SubscribeAlarmListenResult(TaskExecuteResult executeResult)
            : base(executeResult)
        {
        }
    }
}
