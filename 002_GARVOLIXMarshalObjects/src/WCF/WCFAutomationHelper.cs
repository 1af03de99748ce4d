/*
 * Builds WCF service addresses and bindings from protocol names, hosts, ports and endpoint
 * settings. GetProtocol maps tcp or net.tcp, http and net.pipe, in any letter case, to a URI
 * scheme and throws ArgumentException for anything else. Every GetUri and GetServerUri overload
 * passes its protocol through GetProtocol. GetEndpointAddress builds its URI through GetUri from a
 * config's Protocol, Port and Ip, and GetBinding and GetDuplexBinding choose a binding type by the
 * same protocol names; every binding built here gets 12-hour timeouts and int.MaxValue reader
 * quotas. All members are static and share no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Security;
using System.ServiceModel;
using System.ServiceModel.Channels;
using GARVOLIX.MarshalObjects.Configuration;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Wcf;

namespace GARVOLIX.MarshalObjects.WCF
{
    /// <summary>
    /// Класс помощник для упрощения автоматизации работы в WCF. 
    /// </summary>
    public class WCFAutomationHelper
    {
        /// <summary>
        /// Получение хоста из адреса сервиса
        /// </summary>
        public static string GetHostFromAddress(string wcfAddress)
        {
            return wcfAddress.Split(':')[1].Trim('/');
        }

        /// <summary>
        /// Получение протокола из адреса сервиса
        /// </summary>
        public static string GetProtocolFromAddress(string uri)
        {
            if (uri.StartsWith(Uri.UriSchemeNetPipe))
            {
                return Uri.UriSchemeNetPipe;
            }
            return new UriBuilder(uri).Scheme;
        }

        /// <summary>
        /// Формирование адреса сервиса
        /// </summary>
        public static string GetUri(string name, string protocol, ushort port, string hostName)
        {
            if (protocol.ToLower() == "net.pipe")
            {
                return string.Format("{0}://{1}/{2}", GetProtocol(protocol), hostName, name);
            }
            return string.Format("{0}://{1}:{2}/{3}", GetProtocol(protocol), hostName, port, name);
        }

        /// <summary>
        /// Base address with no service path; it formats exactly like GetServerUri(protocol, host,
        /// port).
        /// </summary>
        public static string GetUri(string protocol, string host, ushort port)
        {
            return string.Format("{0}://{1}:{2}", GetProtocol(protocol), host, port);
        }

        public static string GetUri(string serviceTypeName, string protocol, string hostAndPort)
        {
            return string.Format("{0}://{1}/{2}", GetProtocol(protocol), hostAndPort, serviceTypeName);
        }

        /// <summary>
        /// Формирование адреса сервера
        /// </summary>
        public static string GetServerUri(string protocol, string host, ushort port)
        {
            return string.Format("{0}://{1}:{2}", GetProtocol(protocol), host, port);
        }

        /// <summary>
        /// Выбор адреса сервера из той же подсети, что и локальный адрес, если сервер слушает все интерфейсы
        /// </summary>
        public static string GetServerIp(string host, IEnumerable<MarshalServerIp> serverIps)
        {
            // Materializes the sequence once so that Any and the loop do not enumerate it twice;
            // ips is null only when serverIps is null, which the check below guards before Any is
            // called.
            IList<MarshalServerIp> ips = serverIps as IList<MarshalServerIp> ?? (serverIps != null ? serverIps.ToList() : null);
            // Selection runs only for the wildcard host; any other host, or an empty or null list,
            // goes straight to the return below.
            if (host == "0.0.0.0" && serverIps != null && ips.Any())
            {
                string localIp = IPAddressExtensions.LocalIp;
                foreach (MarshalServerIp serverIp in ips)
                {
                    // The first entry in list order that IsInSameSubnet matches against the local
                    // address, using that entry's own Subnet, wins.
                    if (IPAddressExtensions.IsInSameSubnet(serverIp.Ip, localIp, serverIp.Subnet))
                    {
                        return serverIp.Ip;
                    }
                }
            }
            return host;
        }

        public static string GetServerUri(string protocol, string host, ushort port, IEnumerable<MarshalServerIp> serverIps)
        {
            string serverIp = GetServerIp(host, serverIps);
            // protocol goes through the GetProtocol mapping, so "tcp" becomes "net.tcp"
            // here.
            return string.Format("{0}://{1}:{2}", GetProtocol(protocol), serverIp, port);
        }

        /// <summary>
        /// Получение адреса конечной точки сервиса
        /// </summary>
        public static EndpointAddress GetEndpointAddress(string serviceName, EndpointElementBase config)
        {
            // The config's Ip serves as the host; for net.pipe, GetUri drops config.Port.
            Uri uri = new Uri(GetUri(serviceName, config.Protocol, config.Port, config.Ip));
            return new EndpointAddress(uri);
        }

        public static EndpointAddress GetEndpointAddress(string serviceName, EndpointElementWithIdentityBase config)
        {
            Uri uri = new Uri(GetUri(serviceName, config.Protocol, config.Port, config.Ip));
            // Same address as the overload above, but with the identity from
            // config.GetEndpointIdentity attached to the EndpointAddress.
            return new EndpointAddress(uri, config.GetEndpointIdentity());
        }

        /// <summary>
        /// Приведение названия протокола к схеме адреса
        /// </summary>
        public static string GetProtocol(string protocol)
        {
            // Input is lowercased but not trimmed, so " tcp" throws; both tcp and net.tcp map to
            // "net.tcp".
            protocol = protocol.ToLower();
            if (protocol == "tcp" || protocol == "net.tcp")
            {
                return "net.tcp";
            }
            if (protocol == "http")
            {
                return "http";
            }
            if (protocol == "net.pipe")
            {
                return "net.pipe";
            }
            // The message shows the lowercased value, not the caller's original text.
            throw new ArgumentException(string.Format("Protocol {0} is not allowed", protocol), "protocol");
        }

        /// <summary>
        /// Получение привязки по настройкам конечной точки
        /// </summary>
        public static Binding GetBinding(EndpointElementBase config, TransferMode transferMode, NetTcpBindingElement tcpBinding = null)
        {
            // Uses the same case-insensitive protocol names as GetProtocol, so any protocol that
            // gives an address here also gives a binding.
            if (string.Compare(config.Protocol, "tcp", true) == 0 || string.Compare(config.Protocol, "net.tcp", true) == 0)
            {
                return GetNetTcpBinding(config, transferMode, tcpBinding);
            }
            if (string.Compare(config.Protocol, "http", true) == 0)
            {
                return GetHttpBinding(config, transferMode);
            }
            if (string.Compare(config.Protocol, "net.pipe", true) == 0)
            {
                // For net.pipe, config is not read; tcpBinding supplies only MaxConnections.
                return GetNetNamedPipeBinding(transferMode, tcpBinding);
            }
            throw new ArgumentException(string.Format("Protocol {0} is not allowed", config.Protocol), "protocol");
        }

        private static Binding GetHttpBinding(EndpointElementBase config, TransferMode transferMode)
        {
            // Streamed transfer allows message sizes up to long.MaxValue, while buffered transfer
            // holds the whole message in a single buffer, so its limit stays at int.MaxValue.
            BasicHttpBinding binding = new BasicHttpBinding
            {
                MaxReceivedMessageSize = transferMode == TransferMode.Streamed ? long.MaxValue : int.MaxValue,
                SendTimeout = new TimeSpan(12, 0, 0),
                ReceiveTimeout = new TimeSpan(12, 0, 0),
                CloseTimeout = new TimeSpan(12, 0, 0),
                ReaderQuotas =
                {
                    MaxDepth = int.MaxValue,
                    MaxStringContentLength = int.MaxValue,
                    MaxBytesPerRead = int.MaxValue,
                    MaxArrayLength = int.MaxValue
                }
            };
            binding.TransferMode = transferMode;
            // The system default web proxy is not used for these calls.
            binding.UseDefaultWebProxy = false;
            // Security is compared case-insensitively; only "transport" enables transport security
            // with Windows credentials, and any other value, including null or "message", gives
            // BasicHttpSecurityMode.None.
            if (string.Compare(config.Security, "transport", true) == 0)
            {
                binding.Security.Mode = BasicHttpSecurityMode.Transport;
                binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Windows;
            }
            else
            {
                binding.Security.Mode = BasicHttpSecurityMode.None;
            }
            return binding;
        }

        /// <summary>
        /// Получение дуплексной привязки по настройкам конечной точки
        /// </summary>
        public static Binding GetDuplexBinding(EndpointElementBase config, TransferMode transferMode, NetTcpBindingElement tcpBinding = null)
        {
            if (string.Compare(config.Protocol, "tcp", true) == 0 || string.Compare(config.Protocol, "net.tcp", true) == 0)
            {
                return GetNetTcpBinding(config, transferMode, tcpBinding);
            }
            if (string.Compare(config.Protocol, "http", true) == 0)
            {
                // WSDualHttpBinding has no TransferMode setting, so transferMode only chooses
                // MaxReceivedMessageSize here, and config.Security is not read on this branch.
                return new WSDualHttpBinding
                {
                    MaxReceivedMessageSize = transferMode == TransferMode.Streamed ? long.MaxValue : int.MaxValue,
                    SendTimeout = new TimeSpan(12, 0, 0),
                    ReceiveTimeout = new TimeSpan(12, 0, 0),
                    CloseTimeout = new TimeSpan(12, 0, 0),
                    ReaderQuotas =
                    {
                        MaxDepth = int.MaxValue,
                        MaxStringContentLength = int.MaxValue,
                        MaxBytesPerRead = int.MaxValue,
                        MaxArrayLength = int.MaxValue
                    }
                };
            }
            // net.pipe has no duplex branch, so it also lands here and throws.
            throw new ArgumentException(string.Format("Protocol {0} is not allowed", config.Protocol), "protocol");
        }

        private static NetTcpBinding GetNetTcpBinding(EndpointElementBase config, TransferMode transferMode, NetTcpBindingElement tcpBinding)
        {
            NetTcpBinding binding = new NetTcpBinding
            {
                MaxReceivedMessageSize = transferMode == TransferMode.Streamed ? long.MaxValue : int.MaxValue,
                SendTimeout = new TimeSpan(12, 0, 0),
                ReceiveTimeout = new TimeSpan(12, 0, 0),
                CloseTimeout = new TimeSpan(12, 0, 0),
                ReaderQuotas =
                {
                    MaxDepth = int.MaxValue,
                    MaxStringContentLength = int.MaxValue,
                    MaxBytesPerRead = int.MaxValue,
                    MaxArrayLength = int.MaxValue
                }
            };
            binding.TransferMode = transferMode;
            // Without tcpBinding, MaxConnections and ListenBacklog keep the NetTcpBinding
            // defaults.
            if (tcpBinding != null)
            {
                binding.MaxConnections = tcpBinding.MaxConnections;
                binding.ListenBacklog = tcpBinding.ListenBacklog;
            }
            // "transport" gives Windows credentials with EncryptAndSign, "message" gives message
            // security with Windows credentials, and any other value, including null, gives
            // SecurityMode.None.
            if (string.Compare(config.Security, "transport", true) == 0)
            {
                binding.Security.Mode = SecurityMode.Transport;
                binding.Security.Transport.ClientCredentialType = TcpClientCredentialType.Windows;
                binding.Security.Transport.ProtectionLevel = ProtectionLevel.EncryptAndSign;
            }
            else if (string.Compare(config.Security, "message", true) == 0)
            {
                binding.Security.Mode = SecurityMode.Message;
                binding.Security.Message.ClientCredentialType = MessageCredentialType.Windows;
            }
            else
            {
                binding.Security.Mode = SecurityMode.None;
            }
            return binding;
        }

        /// <summary>
        /// Получение привязки для именованных каналов
        /// </summary>
        public static NetNamedPipeBinding GetNetNamedPipeBinding(TransferMode transferMode, NetTcpBindingElement tcpBinding)
        {
            NetNamedPipeBinding binding = new NetNamedPipeBinding
            {
                MaxReceivedMessageSize = transferMode == TransferMode.Streamed ? long.MaxValue : int.MaxValue,
                SendTimeout = new TimeSpan(12, 0, 0),
                ReceiveTimeout = new TimeSpan(12, 0, 0),
                CloseTimeout = new TimeSpan(12, 0, 0),
                ReaderQuotas =
                {
                    MaxDepth = int.MaxValue,
                    MaxStringContentLength = int.MaxValue,
                    MaxBytesPerRead = int.MaxValue,
                    MaxArrayLength = int.MaxValue
                }
            };
            binding.TransferMode = transferMode;
            // Only MaxConnections is copied, because ListenBacklog belongs to the tcp binding;
            // security stays at the NetNamedPipeBinding default.
            if (tcpBinding != null)
            {
                binding.MaxConnections = tcpBinding.MaxConnections;
            }
            return binding;
        }
    }
}
