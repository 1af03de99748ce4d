using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// 时间段索引
    /// </summary>
    public struct DhTsect
    {
        /// <summary>
        /// FALSE表示该时段无效,TURE表示有效
        /// 依次按1天7段的方式设置
        /// </summary>
        public int Enable;	
        /// <summary>
        /// Begin and end times are hour, minute and second fields of one time span.
        /// </summary>
        public int BeginHour;
        public int BeginMin;
        public int BeginSec;
        public int EndHour;
        public int EndMin;
        public int EndSec;
    }
    /// <summary>
    /// Colour settings for one time span; brightness, contrast, saturation and hue run from 0 to
    /// 100.
    /// </summary>
    public struct DhColorCfg
    {
        //时间段
        public DhTsect Sect;		
        public byte Brightness;		//亮度 0-100
        public byte Contrast;		//对比度  0-100
        public byte Saturation;		//饱和度  0-100
        public byte Hue;			//色调 0-100

        /// <summary>
        /// Gain使能
        /// 0,自动增益
        /// 1,手动增益
        /// </summary>
        public byte GainEn;	
        /// <summary>
        /// Used only when GainEn is 1, for manual gain.
        /// </summary>
        public byte Gain;			//增益，被关闭的系统自动使用
        public byte Gamma;			//伽玛值
        //对齐
        [MarshalAs( UnmanagedType.ByValArray, SizeConst = 1 )]
        public byte[ ] Reserved;
    }
    // Stray semicolon after the type; it has no effect.
    ;
}
