/*
 * Keeps one RtspStreamingServer for the process, created under a lock on first request and bound
 * to an address chosen from configuration and the local interfaces. The first GetInstance call
 * fixes the backend protocol. Instance returns null until a server exists.
 */
using System;
using System.Linq;
using System.Net;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Wcf;
using GARVOLIX.MarshalObjects.WCF;
using GARVOLIX.TaskServer.Core;
using Streaming;
using Strings = GARVOLIX.TaskServer.Core.Resource;

namespace GARVOLIX.TaskServer.Retranslator.Factory
{
	class RtspStreamingServerSinglenton
	{
		private static RtspStreamingServer _server;
		private static readonly object _lockObject = new object();
		private static bool? _isTcp;

		private RtspStreamingServerSinglenton()
		{

		}

		public static RtspStreamingServer GetInstance(bool isTcp)
		{
			lock (_lockObject)
			{
				//if current server protocol is different than required, then exception
				if (_isTcp.HasValue && _isTcp.Value != isTcp)
				{
					throw new InvalidOperationException(Strings.OnlineChannelStreamerByRtsp_CanNotChangeProtocol);
				}

				// Stored only after the check, so a rejected call leaves the fixed setting
				// unchanged.
				_isTcp = isTcp;

				if (_server == null)
				{
					_server = CreateServer(isTcp);
				}

				return _server ?? (_server = CreateServer(isTcp));
			}
		}

		public static RtspStreamingServer Instance
		{
			get
			{
				return _server;
			}
		}

		private static RtspStreamingServer CreateServer(bool useTcpBackendStreaming)
		{
			string ip = ServerNodeParameters.Instance.CurrentServer.ConfigRetranslator.IP;
			var nets = IPAddressExtensions.GetAllExternalNetworkAddress().ToList();
			var marshalServerIps = nets.Select(allIp => new MarshalServerIp(allIp, IPAddressExtensions.GetSubnetMask(allIp))).ToList();
			ip = WCFAutomationHelper.GetServerIp(ip, marshalServerIps);
			// Parse throws FormatException if the helper's result is not an IP address string.
			IPAddress addr = IPAddress.Parse(ip);			
			return new RtspStreamingServer(addr, useTcpBackendStreaming);
		}
	}
}
