using GARVOLIX.PluginCore.Base.Alarm;
namespace GARVOLIX.Plugin1.Dahua.Interfaces
{
    /// <summary>
    /// Alarm registrations of Dahua devices by SDK login id.
    /// </summary>
    internal interface IDahuaDeviceAlarmRegisterHolder : IBaseDeviceAlarmRegisterHolder<int>
    {
    }
}
