using GARVOLIX.PluginCore.Base.DeviceRecords;
using GARVOLIX.Plugin2.HikVision.SessionAutorization;
namespace GARVOLIX.Plugin2.HikVision.DeviceRecords
{
    /// <summary>
    /// Search, export and playback of the HikVision device's own records.
    /// </summary>
    interface IHikVisionDeviceRecords : IBaseDeviceRecords<HikSessionId>
    {
    }
}
