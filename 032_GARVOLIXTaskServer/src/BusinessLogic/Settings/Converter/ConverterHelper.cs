using GARVOLIX.SdkEntities.DeviceOriented;

namespace GARVOLIX.TaskServer.BusinessLogic.Settings.Converter
{
    /// <summary>
    /// Represents a helper class for device settings converters.
    /// </summary>
    public static class ConverterHelper
    {
        /// <summary>
        /// Converts the device type info <see cref="GARVOLIX.SdkEntities.DeviceOriented.DeviceTypes"/> to a string.
        /// </summary>
        /// <param name="deviceTypes">Device type info; see <see cref="GARVOLIX.SdkEntities.DeviceOriented.DeviceTypes"/>.</param>
        /// <returns>Device type in a string format.</returns>
        public static string ConvertDeviceTypeToString(DeviceTypes deviceTypes)
        {
            // Each known type maps to its own resource string; any value not listed, including a
            // new enum member, falls to the unknown type string.
            switch (deviceTypes)
            {
                case DeviceTypes.OtherDevice:
                    return DeviceSettingsResources.ConverterHelper_OtherDeviceType;
                case DeviceTypes.IPCamera:
                    return DeviceSettingsResources.ConverterHelper_IpcDeviceType;
                case DeviceTypes.DVR:
                    return DeviceSettingsResources.ConverterHelper_DvrDeviceType;
                case DeviceTypes.NVR:
                    return DeviceSettingsResources.ConverterHelper_NvrDeviceType;
                case DeviceTypes.NVS:
                    return DeviceSettingsResources.ConverterHelper_NvsDeviceType;
                case DeviceTypes.NVD:
                    return DeviceSettingsResources.ConverterHelper_NvdDeviceType;
                case DeviceTypes.SVR:
                    return DeviceSettingsResources.ConverterHelper_SvrDeviceType;
                case DeviceTypes.PCNVR:
                    return DeviceSettingsResources.ConverterHelper_PcNvrDeviceType;
                case DeviceTypes.HDVR:
                    return DeviceSettingsResources.ConverterHelper_HdvrDeviceType;
                // IPDomeCamera is mapped to the Dvs resource string.
                case DeviceTypes.IPDomeCamera:
                    return DeviceSettingsResources.ConverterHelper_DvsDeviceType;
                default:
                    return DeviceSettingsResources.ConverterHelper_UnknownDeviceType;
            }
        }

        /// <summary>
        /// Constructs an IP address based on IP and port.
        /// </summary>
        /// <param name="ip">IP address of a device.</param>
        /// <param name="port">Port of a device.</param>
        /// <returns>Full IP address.</returns>
        public static string ConstructWebInterfaceAddress(string ip, ushort port)
        {
            return string.Format("http://{0}{1}", ip, (port != 80) ? string.Format(":{0}", port) : string.Empty);
        }
    }
}
