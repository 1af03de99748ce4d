/*
 * Sequential struct that mirrors the SDK's stream media server record. Res1 and Res2 only pad it,
 * but they still need their declared lengths so the size and offsets match.
 */
using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Hik
{
    /// <summary>
    /// 流媒体服务器参数 (NET_DVR_STREAM_MEDIA_SERVER_CFG), part of NetDvrPuStreamCfg.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NetDvrStreamMediaServerCfg
    {
        public byte Valid;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] Res1;

        public NetDvrIpAddr Address;

        public ushort DevPort;

        public byte TransmitType;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 69)]
        public byte[] Res2;
    }
}
