namespace GARVOLIX.SdkWrapper.XM
{
    /// <summary>
    /// Values run 0 to 5 in declaration order, and the last member holds the count, 6, rather than
    /// a real type.
    /// </summary>
    public enum SdkDevType
    {
        /// <summary>
        /// The native side uses these as plain integers, so the order must not change.
        /// </summary>
        SDK_DEV_TYPE_IPC = 0,   // 设备类型 为IPC
        SDK_DEV_TYPE_DVR,       // 设备类型 为DVR
        SDK_DEV_TYPE_HVR,       // 设备类型 为HVR
        SDK_DEV_TYPE_POEIPC,    // 设备类型 为POE
        SDK_DEV_TYPE_NVR,       // 设备类型 为NVR
        SDK_DEV_TYPE_RTSPIPC,   // 设备类型 为RTSP
        SDK_DEV_TYPE_NR      // 设备类型 的总数
    }
}
