/*
 * Its fields are not broken out; only a raw 196-byte block is marshaled.
 */
using System.Runtime.InteropServices;
namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// 按时间回放录象信息
    /// </summary>
    public struct NetRecordFileInfo
    {
        [MarshalAs( UnmanagedType.ByValArray, SizeConst = 196)]
        public byte[ ] Res;
    };
}
