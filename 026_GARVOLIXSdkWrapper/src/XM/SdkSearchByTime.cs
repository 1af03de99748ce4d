using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.XM
{
    // SDK层结构体

    /// <summary>
    /// 根据时间搜索拍照和录像
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct SdkSearchByTime
    {
        /// <summary>
        /// High and low are the main and secondary channels of the search.
        /// </summary>
        public int              nHighChannel;
        public int              nLowChannel;
        /// <summary>
        /// The value is a SdkFileType code, such as 0 for all recordings or 10 for all pictures.
        /// </summary>
        public SdkFileType      nFileType;
        public SdkSystemTime    stBeginTime;
        public SdkSystemTime    stEndTime;
        // 以下参数在知ByTime_2版本才生效      
        public int       iSync;//不需要 同步检索标志 0异步 1同步，由用户设定，数据返回后表示实际执行方式
        public uint      nHighStreamType;  //不需要 主通道流类型 0主码流 1子码流 由用户设定，表示检索的码流类型
        public uint      nLowStreamType;   //不需要 副通道流类型 0主码流 1子码流 由用户设定，表示检索的码流类型
    };

    /// <summary>
    /// SDK_SearchByTimeInfo在SDK_PlayBackByTimeParam 中或者 SDK_RemoteFileInfo结构体中
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SdkSearchByTimeInfo
    {
        public int iChannel;
        /// <summary>
        /// A fixed 720-byte bitmap per channel; its content is described in terms of SdkFileType
        /// values.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 720)]
        public byte[] cRecordBitMap; // 录像位图，数据内容参见SDK_FILE_TYPE。
    }

    /// <summary>
    /// 根据时间搜索拍照和录像的输出结果（含搜索应答文件）
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct SdkSearchByTimeResult
    {
        /// <summary>
        /// Gives how many of the 64 ByTimeInfo slots hold results, so never read past this count.
        /// </summary>
        public int nInfoNum;        // 调用著分配内存的分，为后面ByTimeInfo开辟的大小存放结果
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public SdkSearchByTimeInfo[] ByTimeInfo;
    };
}
