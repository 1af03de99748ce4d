namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// One encoding profile; the channel config holds three of them for each stream kind.
    /// </summary>
    public struct DhVideoencOpt
    {
        /// <summary>
        ///  视频使能,0,主辅码流都不使用视频录象   
        ///  1,仅主码流使用视频录象			
        ///  2,仅辅码流1使用视频录象
        ///  3,主辅码流1都使用视频录象
        /// </summary>
        public byte VideoEnable;		
        //视频比特率控制		=0,  
        //定码流 	  			=1,  
        //变码流 	  			=2,  
        //定质量 	  			=3,	
        //变码流（限制码率） 	=4;
        public byte BitRateControl;	
        /// <summary>
        /// Frames per second as a single byte, so at most 255.
        /// </summary>
        public byte FramesPerSec;	//每秒传输的画面帧数
        /// <summary>
        /// 编码方式,该字段未改动
        /// MPEG4_422_RTP=0,
	    /// MPEG4_420_RTP=1,
	    /// MPEG4_422_ASF=2,
	    /// MPEG4_420_ASF=3,
	    /// MPEG4_422_DAV=4,
	    /// MPEG4_420_DAV=5;
        /// </summary>
        public byte EncodeMode;

        /// <summary>
        /// 录像分辨率
        /// </summary>
        public byte ImageSize;
        /// <summary>
        /// 录像图象质量
        /// 1,最好,
        /// 2,次好,
        /// 3,较好,
        /// 4,一般,
        /// 5,较差,
        /// 6,差 
        /// </summary>
        public byte ImageQuality;	
        //编码流量限制
        public ushort LimitStream;	
        //使能
        public byte AudioEnable;		
        //Audio编码类型
        public byte FormatTag;		
        //通道数 
        public ushort nChannels;		
        //每次采样位数
        public ushort BitsPerSample;	
        //视频叠加		
        public byte AudioOverlay;		
        //H264画质级别
        public byte H264ProfileRank;	
        //采样速率
        public uint SamplesPerSec;	
        //表示连续两个I帧的中间的P帧个数
        public byte IframeInterval;	
        //扫描方式0：隔行扫描，1：逐行扫描
        public byte ScanMode;		
        /// <summary>
        /// Padding fields that keep the native size; leave them at 0.
        /// </summary>
        public byte Reserved1;		
        public byte Reserved2;		
    }
}
