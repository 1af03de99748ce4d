namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// 预置点归位
    /// </summary>
    public struct CfgPresetHoming
    {
        /// <summary>
        ///  预置预配置点。PTZ一次连续动作超过一定时间后, 云台执行预置点归位动作，即回到预置点。
        ///  无效值为0XFF
        /// </summary>
        public int nPtzPresetId;                 
        /// <summary>
        ///  预置点归位时间，单位为秒(0~120),0的时候不起作用
        /// </summary>
        public int nFreeSec;                    
    }
}
