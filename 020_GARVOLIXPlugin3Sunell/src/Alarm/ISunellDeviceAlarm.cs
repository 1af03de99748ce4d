using GARVOLIX.PluginCore.Base.Alarm;
namespace GARVOLIX.Plugin3.Sunell.Alarm
{
    /// <summary>
    /// Alarm listening of Sunell devices through the SDK's alarm center.
    /// </summary>
    interface ISunellDeviceAlarm : IBaseDeviceAlarm<int>
    {
        void SetHandle(int cmsHandle);
    }
}
