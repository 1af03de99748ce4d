/*
 * One network-interface record in sequential native layout: address, mask, NetInterface, port and
 * MTU, then a 6-byte MAC and 2 reserved bytes.
 */
using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Hik
{
    [StructLayout(LayoutKind.Sequential)]
    public struct NetDvrEthernetV30
    {
        public NetDvrIpAddr DVRIP;
        public NetDvrIpAddr DVRIPMask;
        public uint NetInterface;
        public ushort DVRPort;
        public ushort MTU;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)] public byte[] MACAddr;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)] public byte[] Res;
    }
}
