using GARVOLIX.PluginCore.Base.DeviceRecords;

namespace GARVOLIX.Plugin5.Onvif.Interfaces
{
    /// <summary>
    /// Records kept on ONVIF devices.
    /// </summary>
    public interface IOnvifDeviceRecords : IBaseDeviceRecords<string>
    {
    }
}
