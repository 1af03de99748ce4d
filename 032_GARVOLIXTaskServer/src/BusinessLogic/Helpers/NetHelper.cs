/*
 * Checks whether a host answers a single ICMP echo, waiting up to PingTimeOut milliseconds.
 */
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;

namespace GARVOLIX.TaskServer.BusinessLogic.Helpers
{
	public class NetHelper
	{
		public const int PingTimeOut = 5000;

		[DllImport("iphlpapi.dll", ExactSpelling = true)]
		static extern int SendARP(int DestIP, int SrcIP, byte[] pMacAddr, ref int PhyAddrLen);

		public static bool IsHostAvailable(IPAddress ipAddress)
		{
			Ping pingSender = new Ping();

			PingReply pingReply = pingSender.Send(ipAddress, PingTimeOut);

			// Any status but Success, including a timeout, gives false.
			return pingReply.Status == IPStatus.Success;
		}
	}
}
