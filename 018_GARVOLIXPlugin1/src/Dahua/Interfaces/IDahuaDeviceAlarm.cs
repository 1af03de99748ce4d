using GARVOLIX.PluginCore.Base.Alarm;
namespace GARVOLIX.Plugin1.Dahua.Interfaces
{
    /// <summary>
    /// Alarm listening of Dahua devices on their SDK login ids.
    /// </summary>
    internal interface IDahuaDeviceAlarm : IBaseDeviceAlarm<int>
    {
    }
}
