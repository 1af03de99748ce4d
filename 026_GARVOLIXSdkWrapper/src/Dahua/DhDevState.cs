namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// 设备状态查询类型
    /// </summary>
    public enum DhDevState
    {
        /// <summary>
        /// 软件信息
        /// </summary>
        Software = 15,

        // Names the callers in other parts use for the members above.
        VersionBsp = Software
    }
}
