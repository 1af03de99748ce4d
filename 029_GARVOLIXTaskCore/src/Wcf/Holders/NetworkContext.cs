/*
 * Holds a server's network description and converts it to and from an XML Configuration element.
 * UdpDiscoveryNodeItem attaches ToElement's output to its discovery endpoint. The constructor
 * copies values from a MarshalConfigServer plus the ip lists. ToElement writes one child per
 * value. Parse reads the values back by the same element names, rebuilds a MarshalConfigServer and
 * calls the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.Utils.Helpers;

namespace GARVOLIX.Task.Core.Wcf.Holders
{
	public class NetworkContext
	{
		/// <summary>
		/// These element names are shared by ToElement and Parse; changing one breaks reading XML
		/// written with the old name.
		/// </summary>
		private const string configurationName = "Configuration";
		private const string guidName = "Guid";
		private const string serverIdName = "ServerId";
		private const string ipInBdName = "IpInBd";
		private const string ipsName = "Ips";
		private const string ipSubnetName = "IpSubnet";
		private const string ipName = "Ip";
		private const string subnetMaskName = "SubnetMask";
		private const string portName = "PortName";
	    private const string DisplayNameName = "DisplayName";
	    private const string ProtocolName = "ProtocolName";
	    private const string DisplayConfigSystemNameName = "DisplayConfigSystemName";
		private const string VersionName = "VersionName";

		/// <summary>
		/// The properties are set only by the constructor, so a context does not change after it is
		/// built.
		/// </summary>
		public System.Guid SystemGuid { get; private set; }
		public string ServerId { get; private set; }
		public MarshalServerIp IpInDb { get; private set; }
		public IEnumerable<MarshalServerIp> Ips { get; private set; }
		public uint Port { get; private set; }
	    public string DisplayName { get; private set; }
	    public string Protocol { get; private set; }
	    public string DisplayConfigSystemName { get; private set; }
		public string Version { get; private set; }

		/// <summary>
		/// Only configServer and ips are checked for null; ipInDb is stored as given, and Parse
		/// passes null when its element is absent.
		/// </summary>
		public NetworkContext(MarshalConfigServer configServer, MarshalServerIp ipInDb, IEnumerable<MarshalServerIp> ips, string displayConfigSystemName)
		{
			ExceptionHelper.ThrowIfArgumentIsNull(configServer, string.Empty);
			ExceptionHelper.ThrowIfArgumentIsNull(ips, string.Empty);

			SystemGuid = configServer.ConfigSystemGuid;
			ServerId = configServer.ServerId;
			IpInDb = ipInDb;
			Ips = ips;
			Port = configServer.Port;
			DisplayName = configServer.DisplayName;
			Protocol = configServer.Protocol;
			DisplayConfigSystemName = displayConfigSystemName;
			Version = configServer.Version;
		}

		public XElement ToElement()
		{
			var ipInDbElement = new XElement(ipInBdName,
				new XElement(ipName, IpInDb.Ip),
				new XElement(subnetMaskName, IpInDb.Subnet));

			// Each ip becomes an IpSubnet element with Ip and SubnetMask children, all under Ips.
			// For example, two ips give an Ips element with two IpSubnet children.
			var ipSubnetElements = Ips.Select(ipSubnet => 
				new XElement(ipSubnetName,
					new XElement(ipName, ipSubnet.Ip),
					new XElement(subnetMaskName, ipSubnet.Subnet))).ToList();
			
			// Port is written as a uint, but Parse reads it with ushort.Parse, so only values 0 to
			// 65535 read back.
			return new XElement(configurationName,
				new XElement(guidName, SystemGuid),
				new XElement(serverIdName, ServerId),
				new XElement(ipsName, ipSubnetElements),
				new XElement(portName, Port),
				ipInDbElement,
				new XElement(DisplayNameName, DisplayName),
				new XElement(ProtocolName, Protocol),
				new XElement(DisplayConfigSystemNameName, DisplayConfigSystemName),
				new XElement(VersionName, Version));
		}

		/// <summary>
		/// Returns null for a null root or one not named Configuration. Guid, ServerId and PortName
		/// must be present, because a missing one makes XPathSelectElement return null and .Value
		/// throw. A guid in the wrong format makes Guid.Parse throw.
		/// </summary>
		public static NetworkContext Parse(XElement root)
		{
			if (root == null || root.Name != configurationName)
			{
				return null;
			}

			var guidStr = root.XPathSelectElement(string.Format("./{0}", guidName)).Value;
			var serverIdStr = root.XPathSelectElement(string.Format("./{0}", serverIdName)).Value;

			// The two chained projections pair each IpSubnet element with its Ip and SubnetMask
			// text. An empty or missing Ips gives an empty list, and an IpSubnet missing either
			// child throws.
			var ipSubnetElements = root.XPathSelectElements(string.Format("./{0}/{1}", ipsName, ipSubnetName));
			var ips = ipSubnetElements.Select(
				ipSubnetElement => new
				{
					ipSubnetElement,
					ip = ipSubnetElement.XPathSelectElement(string.Format("./{0}", ipName)).Value
				})
				.Select(e => new 
					{
						e,
						subnetMask = e.ipSubnetElement.XPathSelectElement(string.Format("./{0}", subnetMaskName)).Value
					})
				.Select(e => new MarshalServerIp(e.e.ip, e.subnetMask))
				.ToList();

			var portStr = root.XPathSelectElement(string.Format("./{0}", portName)).Value;

			MarshalServerIp ipInDb = null;
			var ipInDbElement = root.XPathSelectElement(string.Format("./{0}", ipInBdName));

			// IpInBd is optional. When it is present, its Ip also becomes the rebuilt config
			// server's IP; otherwise IP is empty.
			if (ipInDbElement != null)
			{
				var ip = ipInDbElement.XPathSelectElement(string.Format("./{0}", ipName)).Value;
				var subnet = ipInDbElement.XPathSelectElement(string.Format("./{0}", subnetMaskName)).Value;
				ipInDb = new MarshalServerIp(ip, subnet);
			}

			// Missing DisplayName, ProtocolName, DisplayConfigSystemName or VersionName elements
			// become empty strings, so XML written without them still parses.
			var displayNameElement = root.XPathSelectElement(string.Format("./{0}", DisplayNameName));
			var displayName = displayNameElement != null ? displayNameElement.Value : string.Empty;

			var protocolElement = root.XPathSelectElement(string.Format("./{0}", ProtocolName));
			var protocol = protocolElement != null ? protocolElement.Value : string.Empty;

			var displayConfigSystemNameElement = root.XPathSelectElement(string.Format("./{0}", DisplayConfigSystemNameName));
			var displayConfigSystemName = displayConfigSystemNameElement != null ? displayConfigSystemNameElement.Value : string.Empty;

			var versionElement = root.XPathSelectElement(string.Format("./{0}", VersionName));
			var version = versionElement != null ? versionElement.Value : string.Empty;
			
			// This config server only feeds the constructor, which does not read its IP field.
			var configServer = new MarshalConfigServer
				{
				Protocol = protocol,
				IP = ipInDb != null ? ipInDb.Ip : string.Empty,
				Port = ushort.Parse(portStr),
				DisplayName = displayName,
				ServerId = serverIdStr,
				ConfigSystemGuid = System.Guid.Parse(guidStr),
				Version = version
				};

			return new NetworkContext(configServer, ipInDb, ips, displayConfigSystemName);
		}
	}
}
