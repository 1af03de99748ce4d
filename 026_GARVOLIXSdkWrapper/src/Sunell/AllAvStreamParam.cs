using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Sunell
{
    /// <summary>
    /// 全部视频流参数: the stream count followed by one AvStreamParam per stream, read and written
    /// by ref with Remote_System_Get/SetAllAVStreamParam. The array has room for 8 streams;
    /// only the first StreamNum entries hold streams. The array must keep that length when the
    /// struct goes to native code.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct AllAvStreamParam
    {
        public int StreamNum;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8, ArraySubType = UnmanagedType.Struct)]
        public AvStreamParam[] AvStreamParams;
    }
}
