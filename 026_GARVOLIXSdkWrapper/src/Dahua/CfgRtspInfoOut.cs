namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// Rtsp
    /// </summary>
    public struct CfgRtspInfoOut
    {
        /// <summary>
        /// 结构大小
        /// </summary> 
        public int nStructSize; 
        /// <summary>
        /// 是否使能
        /// </summary>
        public bool bEnable;
        /// <summary>
        /// 服务端口，缺省554
        /// </summary>
        public int nPort;
        /// <summary>
        /// RTP传输起始端口
        /// </summary>
        public int nRtpStartPort;
        /// <summary>
        /// RTP传输结束端口
        /// </summary>
        public int nRtpEndPort;
        /// <summary>
        /// HTTP隧道使能
        /// </summary>
        public bool bHttpEnable;
        /// <summary>
        /// HTTP隧道端口，缺省80
        /// </summary>
        public int nHttpPort;
    }
}
