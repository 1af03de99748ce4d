using GARVOLIX.PluginCore.Base.DeviceRecords;
namespace GARVOLIX.Plugin3.Sunell.DeviceRecords
{
    /// <summary>
    /// Search, export and playback of the Sunell device's own records.
    /// </summary>
    interface ISunellDeviceRecords : IBaseDeviceRecords<int>
    {
    }
}
