/*
 * Carries the outcome of a stop-listen request: the device, alarm type and input number it
 * concerned, plus the execution time and any error message held by the base result. Values are set
 * only in the constructor.
 */
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Results;
using GARVOLIX.PluginCore.Results.Alarm.Enum;

namespace GARVOLIX.PluginCore.Base.Alarm.Results
{
    public class StopListenResult : BaseTaskResult, IStopListenResult
    {
        public DeviceInfo DeviceInfo { get; private set; }
        public AlarmType AlarmType { get; private set; }
        public int InputNumber { get; private set; }

        public StopListenResult(DeviceInfo deviceInfo, AlarmType alarmType, int inputNumber, TaskExecuteResult executeResult)
            : base(executeResult)
        {
            DeviceInfo = deviceInfo;
            AlarmType = alarmType;
            InputNumber = inputNumber;
        }
    }
}
