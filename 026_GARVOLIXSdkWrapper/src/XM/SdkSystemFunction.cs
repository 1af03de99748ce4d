using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.XM
{
    /// <summary>
    /// Answer of E_SDK_CONFIG_ABILITY_SYSFUNC (SDK_SystemFunction): lists of one-byte flags, one
    /// list per function group (encode, alarm, network services, preview, serial ports, input
    /// method, tips, mobile recorder, others). The list lengths differ between SDK builds, so the
    /// answer is kept as one block larger than any build's structure; the SDK fills its own size.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SdkSystemFunction
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)]
        public byte[] Functions;
    }
}
