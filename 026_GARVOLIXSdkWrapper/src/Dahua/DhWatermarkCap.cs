using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// Watermark capability; only isSupportWM reports whether watermarks are supported.
    /// </summary>
    public struct DhWatermarkCap
    {
        /// <summary>
        /// 只做是否支持水印功能使用
        /// </summary>
        public byte isSupportWM;				
        //the device can only support one kind watermark stream no matter the string or uu code changed
        public byte supportWhat;											
        /// <summary>
        /// Padding so the struct occupies 4 bytes.
        /// </summary>
        [MarshalAs( UnmanagedType.ByValArray,SizeConst = 2 )]
        public byte[ ] reserved;								
    }
}
