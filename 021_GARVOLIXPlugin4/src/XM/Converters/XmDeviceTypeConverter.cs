/*
 * Extension methods that map the two SDK device-type enums onto the core DeviceTypes. The two
 * mappings differ: DVR becomes Vr here but ChannelBox in the SdkDevType overload, and HVR becomes
 * Hvr here but Vr there. Any value not listed maps to NotDefinite.
 */
using GARVOLIX.PluginCore.Enums;
using GARVOLIX.SdkWrapper.XM;
namespace GARVOLIX.Plugin4.XM.Converters
{
    public static class XmDeviceTypeConverter
    {
        public static DeviceTypes ConvertToDeviceType(this SdkDeviceType netDeviceType)
        {
            switch (netDeviceType)
            {
                case SdkDeviceType.SDK_DEVICE_TYPE_NVS: return DeviceTypes.ChannelBox;  //3stream
                case SdkDeviceType.SDK_DEVICE_TYPE_IPC: return DeviceTypes.IpChannel; //ipc
                case SdkDeviceType.SDK_DEVICE_TYPE_HVR:
                case SdkDeviceType.SDK_DEVICE_TYPE_MVR:
                    return DeviceTypes.Hvr;
                case SdkDeviceType.SDK_DEVICE_TYPE_DVR: return DeviceTypes.Vr; //hi vision
                default: return DeviceTypes.NotDefinite;
            }
        }

        /// <summary>
        /// For SdkDevType, DVR and NVR both give ChannelBox, IPC gives IpChannel and HVR gives Vr.
        /// </summary>
        public static DeviceTypes ConvertToDeviceType(this SdkDevType sdkDevType)
        {
            switch (sdkDevType)
            {
                case SdkDevType.SDK_DEV_TYPE_DVR:
                case SdkDevType.SDK_DEV_TYPE_NVR:
                    return DeviceTypes.ChannelBox;  //3stream
                case SdkDevType.SDK_DEV_TYPE_IPC:
                    return DeviceTypes.IpChannel; //ipc
                case SdkDevType.SDK_DEV_TYPE_HVR:
                    return DeviceTypes.Vr; //hi vision
                default: return DeviceTypes.NotDefinite;
            }


        }
    }
}
