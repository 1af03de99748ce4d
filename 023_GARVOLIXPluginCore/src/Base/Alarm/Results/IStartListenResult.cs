using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Results.Alarm.Enum;

namespace GARVOLIX.PluginCore.Base.Alarm.Results
{
    /// <summary>
    /// Start listen alarm result interface for vendor
    /// </summary>
    public interface IStartListenResult : IBaseTaskResult
    {
        /// <summary>
        /// Repeats the device, alarm type and input number of the request, so the caller can match
        /// the result to the listen it started.
        /// </summary>
        DeviceInfo DeviceInfo { get; }
        
        AlarmType AlarmType { get; }
        
        int InputNumber { get; }
    }
}
