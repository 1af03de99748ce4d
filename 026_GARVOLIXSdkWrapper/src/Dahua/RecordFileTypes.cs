namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// Values are passed to the native search call as plain integers, so gaps such as 7 and 11 to
    /// 14 must stay unused and explicit values must not shift.
    /// </summary>
    public enum RecordFileTypes
    {
        /// <summary>
        /// 所有录象文件
        /// </summary>
        AllVideoFiles = 0,

        /// <summary>
        /// 外部报警
        /// </summary>        
        ExternalAlarm,

        /// <summary>
        /// 动态检测报警 
        /// </summary> 
        DynamicDetectionAlarm,

        /// <summary>
        /// 所有报警
        /// </summary>
        AllAlarm,
 
        /// <summary>
        /// 卡号查询
        /// </summary>
        CardNoSearch,

        /// <summary>
        /// 组合条件查询
        /// </summary>
        GroupConditionSearch = 5,

        /// <summary>
        /// 录象文件定位,ns为long的指针,得到文件长度
        /// </summary>
        VideoLocationAndOffsetLength = 6,

        /// <summary>
        /// 通过卡号查询图片 
        /// </summary>
        SearchImageByCardNo = 8,

        /// <summary>
        /// 查询图片
        /// </summary>
        SearchImage = 9,

        /// <summary>
        /// 按文件信息查询 
        /// </summary>
        SearchByText = 10,

        /// <summary>
        /// 返回网络数据结构 
        /// </summary>
        ReturnToNetworkDataStructure = 15,

        /// <summary>
        /// 查找透明串数据文件porttranenum是串口号(从0开始)
        /// </summary>
        SearchAllTransparentSerialDataVideoFile = 16,

        // Names the callers in other parts use for the members above.
        ALL = AllVideoFiles,
        All = AllVideoFiles
    }
}
