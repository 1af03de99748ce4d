namespace GARVOLIX.SdkWrapper.Hik
{
    /// <summary>
    /// Each value selects which output structure the native ability call fills; the buffer passed
    /// must be sized for that structure.
    /// </summary>
    public enum AbilityType : uint
    {
        /// <summary>
        /// 设备编码能力集，输出类型NET_DVR_ENCODE_ABILITY
        /// </summary>
        DeviceEncodeAllAbility = 0x00000003,

        /// <summary>
        /// DVR设备各种能力属性，输出类型NET_DVR_DEVICE_ABILITY_INFO
        /// </summary>
        DeviceAbilityInfo = 0x00000011,

        /// <summary>
        /// 压缩能力，输出类型NET_DVR_COMPRESSION_ABILITY
        /// </summary>
        CompressionAbility = 0x00000400,

        // Names the callers in other parts use for the members above.
        Ptz = DeviceAbilityInfo
    }
}
