namespace GARVOLIX.SdkWrapper.Dahua.StreamAnalyzer
{
	/// <summary>
	/// 帧子类型
	/// </summary>
	public enum FrameSubType
	{
		/// <summary>
		/// -1 marks invalid data and must stay signed, so the enum keeps int as its base type.
		/// </summary>
		DataInvalid			= -1,	//------------视频子类型 FrameTypeVideo

		VideoIFrame			= 0,	/**I帧*/
		VideoPFrame			= 1,	/**P帧*/
		VideoBFrame			= 2,	/**B帧*/
		VideoSFrame			= 3,	/**S帧*/

		WatermarkText		= 4,	/**沙正水印，文本格式*/
		WatermarkJpeg		= 5,	/**沙正水印，JPEG格式*/
		WatermarkBmp		= 6,	/**沙正水印，图片格式*/

		DataIntl			= 7,	/**Intl数据*/
		VideoJpegFrame		= 8,	/**JPEG数据*/
		DataIts				= 9,	/**ITS数据*/
		DataGps				= 10,	/**GPS数据*/
		DataIntlex			= 11,	/**扩展IVS数据*/
		DataMonitorCoder	= 12,	/**长录像监控力度值*/
		DataMonitorStandard	= 13,	/**长录像监控分析值*/

		/// <summary>
		/// From here the values jump to 0xff and 0x100 upward; 14 to 254 are unnamed and must not
		/// be reused.
		/// </summary>
		DataRaw				= 0xff,	//0xff裸数据
		DataFilehead		= 0x100,//0x100文件头
		DataIndex			= 0x101,//0x101索引
		DataMotion			= 0x102,//0x102动态检测

		/// <summary>
		/// Decimal 259 is 0x103, following DataMotion at 0x102.
		/// </summary>
		DataMark			= 259,  //Mark信息
		DataScreen			= 260,  //屏幕信息
		DataEvent			= 261,	//事件信息(移动侦测等)
		/// <summary>
		/// Marks the end of playback data; no more frames follow after it.
		/// </summary>
		DataEnd				= 262,	/**标识从回放接口获得的录像数据取完，以后再取不到了*/

		// Names the callers in other parts use for the members above.
		VF_KEYFRAME = VideoIFrame,
		VF_I = VideoIFrame,
		VF_P = VideoPFrame,
		VF_B = VideoBFrame
	}
}
