using GARVOLIX.PluginCore.Base.DeviceRecords;

namespace GARVOLIX.Plugin4.XM.DeviceRecords
{
    /// <summary>
    /// Search, export and playback of the XM device's own records.
    /// </summary>
    interface IXmDeviceRecords : IBaseDeviceRecords<int>
    {
    }
}
