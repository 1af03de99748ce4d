/*
 * Raw status record: a 32-byte days array, then 64 reserved bytes, both marshaled inline.
 */
using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// 表示录像的状态
    /// </summary>
    public struct NetRecordStatus
    {
        [MarshalAs( UnmanagedType.ByValArray ,SizeConst = 32 )]
        public byte[ ] days; 
        [MarshalAs( UnmanagedType.ByValArray ,SizeConst=64)]
        public byte[ ] res; 
    };
}
