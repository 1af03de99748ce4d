namespace GARVOLIX.SdkWrapper.XM
{
    /// <summary>
    /// 文件类型，用于查询远程设备录象和图片文件
    /// </summary>
    public enum SdkFileType
    {
        /// <summary>
        /// Record types take 0 to 5 and picture types start again at 10, so 6 to 9 are unused.
        /// </summary>
        SDK_RECORD_ALL = 0,          // 所有类型的录象文件
        SDK_RECORD_ALARM,            // 手动和外部报警录像文件 
        SDK_RECORD_DETECT,            // 动检录像文件
        SDK_RECORD_REGULAR,            // 定时录像文件   
        SDK_RECORD_MANUAL,            // 手动录像文件
        SDK_RECORD_KEY,                 //静态图像

        SDK_PIC_ALL = 10,//搜索所有类型图片数据
        SDK_PIC_ALARM,        //搜索手动和外部报警图片数据
        SDK_PIC_DETECT,        //搜索动检图片数据
        SDK_PIC_REGULAR,        //搜索定时图片数据
        SDK_PIC_MANUAL,        //搜索手动图片数据
        SDK_PIC_IDXIMG,  // 关键帧索引图
        /// <summary>
        /// Follows SDK_PIC_IDXIMG, so it is 16; it is not a count of the members.
        /// </summary>
        SDK_TYPE_NUM,

        // Names the callers in other parts use for the members above.
        ALL = SDK_RECORD_ALL,
        FILE_TYPE_ALL = SDK_RECORD_ALL,
        VIDEO_SENSOR = SDK_RECORD_ALARM,
        FILE_TYPE_ALARM = SDK_RECORD_ALARM,
        VIDEO_MOTION = SDK_RECORD_DETECT,
        FILE_TYPE_MOTION = SDK_RECORD_DETECT,
        TIMING = SDK_RECORD_REGULAR,
        FILE_TYPE_TIMING = SDK_RECORD_REGULAR,
        MANUAL = SDK_RECORD_MANUAL,
        FILE_TYPE_MANUAL = SDK_RECORD_MANUAL
    }
}
