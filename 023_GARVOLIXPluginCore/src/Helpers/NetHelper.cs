/*
 * Declares iphlpapi's SendARP, which resolves an IPv4 address to a MAC address in macAddr.
 */
using System.Runtime.InteropServices;

namespace GARVOLIX.PluginCore.Helpers
{
    internal static class NetHelper
    {
        [DllImport("iphlpapi.dll", ExactSpelling = true)]
        public static extern int SendARP(int destIp, int srcIp, byte[] macAddr, ref uint physicalAddrLen);
    }
}
