namespace GARVOLIX.SdkWrapper.XM
{
    /// <summary>
    /// This is a different numbering from SdkDevType: here DVR is 0 and IPC is 2, so values must
    /// not be mixed between the two enums.
    /// </summary>
    public enum SdkDeviceType
    {
        SDK_DEVICE_TYPE_DVR = 0,    // 设备类型 为DVR
        SDK_DEVICE_TYPE_NVS,        // 设备类型 为NVS
        SDK_DEVICE_TYPE_IPC,        // 设备类型 为IPC
        SDK_DEVICE_TYPE_HVR,        // 设备类型 为HVR
        SDK_DEVICE_TYPE_IVR,        // 设备类型 为IVR
        SDK_DEVICE_TYPE_MVR,        // 设备类型 为MVR
        /// <summary>
        /// Holds the count, 6, and is not a real device type.
        /// </summary>
        SDK_DEVICE_TYPE_NR          // 设备类型 的总数
    }
}
