using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// 制定矩形区域
    ///The reference coordinates point to lower right corner of the screen.
    /// </summary>
    public struct DhRect
    {
        /// <summary>
        /// 矩形区域左上点坐标
        /// </summary>
        public int left;
        /// <summary>
        /// 矩形区域左上点坐标
        /// </summary>
        public int top;
        /// <summary>
        /// 矩形区域右下点坐标
        /// </summary>
        public int right;
        /// <summary>
        /// 矩形区域右下点坐标
        /// </summary>
        public int bottom;	
    }
    // Stray semicolon after the type; it has no effect.
    ;
    /// <summary>
    /// One overlay area; its rectangle is in a 0 to 8191 coordinate space, not in pixels.
    /// </summary>
    public struct DhEncodeWidget
    {
        /// <summary>
        /// 区域前景色
        /// RGBA
        /// </summary>
        public uint rgbaFrontground;
        /// <summary>
        /// 区域背景色
        /// RGBA
        /// </summary>
        public uint rgbaBackground;
        /// <summary>
        /// 矩形，值在(0~8191) ; 注意不同的设备类型转换不同
        /// </summary>
        public DhRect rcRect;
        /// <summary>
        /// 是否显示
        /// </summary>
        public byte Show;
        /// <summary>
        /// 是否使用扩展属性
        /// 0, 使用前景色、背景色覆盖扩展属性,
        /// 1, 使用扩展属性
        /// </summary>
        public byte ExtFuncMask;
        /// <summary>
        /// 对齐
        /// </summary>
        [MarshalAs( UnmanagedType.ByValArray ,SizeConst = 2)]
        public byte[ ] byReserved;
    }
    // Stray semicolon after the type; it has no effect.
    ;
}
