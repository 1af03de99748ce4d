using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Results.Alarm.Enum;

namespace GARVOLIX.PluginCore.Base.Alarm.Results
{
    /// <summary>
    /// Stop listen alarm result interface for vendor
    /// </summary>
    public interface IStopListenResult : IBaseTaskResult
    {
        /// <summary>
        /// "connect to device" Information
        /// </summary>
        DeviceInfo DeviceInfo { get; }
        
        /// <summary>
        /// The alarm event type for which the event is activated.
        /// </summary>
        AlarmType AlarmType { get; }
        
        /// <summary>
        /// The alarm input number for which the event is activated.
        /// </summary>
        int InputNumber { get; }
    }
}
