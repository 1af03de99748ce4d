using GARVOLIX.PluginCore.Enums;
using GARVOLIX.SdkWrapper.XM;
namespace GARVOLIX.Plugin4.XM.Converters
{
    /// <summary>
    /// Maps SDK device type values to the core DeviceTypes; any unlisted value gives NotDefinite
    /// rather than an error.
    /// </summary>
    public static class XmDeviceTypeConverter
    {
        public static DeviceTypes ConvertToDeviceType(this SdkDeviceType netDeviceType)
        {
            switch (netDeviceType)
            {
                case SdkDeviceType.Scp3: return DeviceTypes.ChannelBox;  //3stream
                case SdkDeviceType.ScpIpc: return DeviceTypes.IpChannel; //ipc
                case SdkDeviceType.NvrIpc: return DeviceTypes.Nvr; //nvr
                case SdkDeviceType.ScpHvr:
                case SdkDeviceType.ScpMvr:
                    return DeviceTypes.Hvr;
                case SdkDeviceType.ScpLapbox: return DeviceTypes.Encoder; //parcel других производителей
                case SdkDeviceType.ScpDvr: return DeviceTypes.Vr; //hi vision
                default: return DeviceTypes.NotDefinite;
            }
        }

        /// <summary>
        /// Second mapping for the other SDK type enumeration; some values land on the same core
        /// type as in the first mapping.
        /// </summary>
        public static DeviceTypes ConvertToDeviceType(this SdkDevType sdkDevType)
        {
            switch (sdkDevType)
            {
                case SdkDevType.Dvr:
                case SdkDevType.Dvr16:
                case SdkDevType.Nvr:
                    return DeviceTypes.ChannelBox;  //3stream
                case SdkDevType.Oem:
                    return DeviceTypes.IpChannel; //ipc
                case SdkDevType.SuperCpu:
                case SdkDevType.SuperNvr:
                    return DeviceTypes.Nvr; //nvr
                case SdkDevType.NetVd:
                    return DeviceTypes.Vr; //hi vision
                default: return DeviceTypes.NotDefinite;
            }


        }
    }
}
