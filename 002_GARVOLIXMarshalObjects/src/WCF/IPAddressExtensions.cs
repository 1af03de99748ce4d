/*
 * Finds this machine's IPv4 addresses through DNS and compares addresses by subnet. LocalIp lazily
 * caches the first non-loopback address from GetAllNetworkAddress and falls back to "localhost".
 * GetSubnetMask reads the mask of the local interface that owns an address, and IsInSameSubnet
 * masks two addresses and compares the resulting network addresses. DNS lookup failures are
 * logged, not thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using GARVOLIX.Utils.Logger;
using OodssResources = GARVOLIX.MarshalObjects.NodePerimeter.NodePerimeterResources;

namespace GARVOLIX.MarshalObjects.Wcf
{
    /// <summary>
    /// Расширения для работы с адресами IPv4
    /// </summary>
    public static class IPAddressExtensions
    {
        /// <summary>
        /// варианты адресов, не указывающих на конкретный узел
        /// </summary>
        private static readonly List<string> _patternList = new List<string>();

        /// <summary>
        /// строковое представление текущего IP-адреса
        /// </summary>
        private static string _localIp = string.Empty;

        /// <summary>
        /// минимальный конструктор
        /// </summary>
        static IPAddressExtensions()
        {
            // Each resolved address is matched against these entries as an exact string.
            _patternList.Add("localhost");
            _patternList.Add("127.0.0.1");
        }

        /// <summary>
        /// Поле доступа к LocalIp.
        /// </summary>
        public static string LocalIp
        {
            get
            {
                // Computed only on the first read, because GetNetworkAddress always returns either
                // an address or "localhost", and both are non-empty.
                if (string.IsNullOrWhiteSpace(_localIp))
                {
                    _localIp = GetNetworkAddress();
                }
                return _localIp;
            }
        }

        /// <summary>
        /// Собрать все сетевые адреса
        /// </summary>
        /// <returns>Возвращает все сетевые адреса найденные для данной машины.</returns>
        public static List<string> GetAllExternalNetworkAddress()
        {
            return GetAllNetworkAddress();
        }

        /// <summary>
        /// Возвращает маску подсети
        /// </summary>
        /// <param name="ip"></param>
        /// <returns></returns>
        public static string GetSubnetMask(string ip)
        {
            var address = IPAddress.Parse(ip);

            return NetworkInterface.GetAllNetworkInterfaces()
                .SelectMany(adapter => adapter.GetIPProperties().UnicastAddresses, (adapter, unicastIPAddressInformation) => new { adapter, unicastIPAddressInformation })
                .Where(b => b.unicastIPAddressInformation.Address.AddressFamily == AddressFamily.InterNetwork)
                .Where(b => address.Equals(b.unicastIPAddressInformation.Address))
                .Select(b => b.unicastIPAddressInformation.IPv4Mask.ToString())
                .FirstOrDefault();
        }

        /// <summary>
        /// Проверка, находится ли указанный IP адрес в той же самой подсети
        /// </summary>
        /// <param name="address"></param>
        /// <param name="address2"></param>
        /// <param name="subnetMask"></param>
        /// <returns></returns>
        public static bool IsInSameSubnet(string address, string address2, string subnetMask)
        {
            var ip = IPAddress.Parse(address);
            var ip2 = IPAddress.Parse(address2);
            var subnet = IPAddress.Parse(subnetMask);

            var address1Network = ip.GetNetworkAddress(subnet);
            var address2Network = ip2.GetNetworkAddress(subnet);

            return address1Network.Equals(address2Network);
        }

        /// <summary>
        /// Определяет адрес текущего ПК
        /// </summary>
        /// <returns>Сетевой адрес текущего ПК, либо "localhost". </returns>
        private static string GetNetworkAddress()
        {
            try
            {
                // GetAllNetworkAddress already catches its own errors, so the "localhost" fallback
                // usually comes from an empty list; this catch logs any other failure.
                return GetAllNetworkAddress().FirstOrDefault() ?? "localhost";
            }
            catch (Exception ex)
            {
                Logger.Write(OodssResources.IPAddressExtensions_IPAddressComputerNetworkNotFound);
                Logger.Write(ex.Message);
                Logger.Write(ex.StackTrace);
            }
            return "localhost";
        }

        /// <summary>
        /// Вычисляет адрес сети по IP-адресу и маске подсети
        /// </summary>
        /// <param name="address">IP-адрес</param>
        /// <param name="subnetMask">Маска подсети</param>
        /// <returns>IP-адрес</returns>
        private static IPAddress GetNetworkAddress(this IPAddress address, IPAddress subnetMask)
        {
            var ipBytes = address.GetAddressBytes();
            var maskBytes = subnetMask.GetAddressBytes();

            // An IPv6 address paired with an IPv4 mask has 16 bytes against 4 and is rejected
            // here.
            if (ipBytes.Length != maskBytes.Length)
                throw new ArgumentException("Lengths of IP address and subnet mask do not match.");

            var broadcastAddress = new byte[ipBytes.Length];
            for (var i = 0; i < broadcastAddress.Length; i++)
            {
                broadcastAddress[i] = (byte)(ipBytes[i] & maskBytes[i]);
            }
            return new IPAddress(broadcastAddress);
        }

        /// <summary>
        /// Собрать все сетевые адреса
        /// </summary>
        /// <returns>Возвращает все сетевые адреса, найденные для данной машины.</returns>        
        private static List<string> GetAllNetworkAddress()
        {
            var adressList = new List<string>();
            try
            {
                var host = Dns.GetHostName();
                IPAddress address;
                // Addresses keep the order in which DNS returns them, and that order decides which
                // one LocalIp takes. IPv6 addresses and the listed loopback strings are skipped.
                foreach (var ip in Dns.GetHostAddresses(host))
                {
                    address = ip;
                    if (address.AddressFamily == AddressFamily.InterNetwork && !_patternList.Contains(address.ToString()))
                    {
                        Logger.Write(OodssResources.IPAddressExtensions_IPFound, address);
                        adressList.Add(address.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure, the addresses collected before the error are still returned.
                Logger.Write(OodssResources.IPAddressExtensions_IPAddressComputerNetworkNotFound);
                Logger.Write(ex.Message);
                Logger.Write(ex.StackTrace);
            }
            return adressList;
        }
    }
}
