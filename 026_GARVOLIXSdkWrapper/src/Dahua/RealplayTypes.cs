namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// 发出实时监视请求的类型
    /// </summary>
    public enum RealplayTypes
    {
        //==========================================
        // Real Time Monitor
        //==========================================
        
        /// <summary>
        /// 主视频/子视频,2种
        /// </summary>
        RealPlay = 0,
        /// <summary>
        /// 多个通道监视,12种
        /// </summary>
        Multiplay = 1,
        //==========================================
        // RealPlay
        //==========================================
        /// <summary>
        /// 主视频
        /// </summary>
        RealPlay0 = 2,
        /// <summary>
        /// 子视频
        /// </summary>
        RealPlay1 = 3,
        /// <summary>
        /// 第三种
        /// </summary>
        RealPlay2 = 4,
        /// <summary>
        /// 第四种
        /// </summary>
        RealPlay3 = 5,
        //==========================================
        // MultiPlay
        //==========================================
        /// <summary>
        /// 单画面实时监视
        /// </summary>
        Multiplay1 = 6,
        /// <summary>
        /// 四画面实时监视
        /// </summary>
        Multiplay4 = 7,
        /// <summary>
        /// 八画面实时监视
        /// </summary>
        Multiplay8 = 8,
        /// <summary>
        /// 九画面实时监视
        /// </summary>
        Multiplay9 = 9,
        /// <summary>
        /// 16画面实时监视
        /// </summary>
        Multiplay16 = 10,
        /// <summary>
        /// 12画面实时监视
        /// </summary>
        Multiplay12 = 11,

        // Names the callers in other parts use for the members above.
        Realplay = RealPlay,
        Realplay_0 = RealPlay0,
        Realplay_1 = RealPlay1,
        Realplay_2 = RealPlay2,
        Realplay_3 = RealPlay3
    }
}
