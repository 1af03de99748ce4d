/*
 * Describes a server endpoint as node metadata built from a URL, or from protocol, host and port,
 * and can later repoint or clear that endpoint. Every public constructor funnels into one of two
 * protected constructors that take a UriBuilder, so the base always receives the full address
 * string, the host and the port from one parsed value. SetUrl rebuilds the address, host, port and
 * client endpoint config together and empties the channel factory cache. ResetSettings blanks the
 * address fields and empties the same cache.
 */
using System;
using System.ServiceModel;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Configuration;
using GARVOLIX.Task.Core.NodeBase.Base;
using GARVOLIX.Utils;
using GARVOLIX.Utils.Logger;
using BasicHttpBinding = System.ServiceModel.BasicHttpBinding;
using NetTcpBinding = System.ServiceModel.NetTcpBinding;

namespace GARVOLIX.Task.Core.DiscoveryServers
{
    public class ServerMetadata: NodeBaseMetadata
    {
        /// <summary>
        /// Конструктор класса ServerMedata
        /// </summary>
        /// <param name="protocol">Протокол</param>
        /// <param name="ip">IP-адрес</param>
        /// <param name="port">Порт</param>
        public ServerMetadata(string protocol, string ip, uint port)
            :this(new UriBuilder(protocol, ip, (int)port))
        {
            
        }

        /// <summary>
        /// Конструктор класса ServerMedata
        /// </summary>
        /// <param name="url">Uri в виде строки</param>
        public ServerMetadata(string url)
            : this(new UriBuilder(url))
        {

        }

        /// <summary>
        /// Конструктор класса ServerMedata
        /// </summary>
        /// <param name="url">Uri в виде строки</param>
        /// <param name="serverId">Id сервера</param>
        public ServerMetadata(string url, string serverId)
            : this(new UriBuilder(url), serverId)
        {

        }

        protected ServerMetadata(UriBuilder url)
            : base(url.ToString(), url.Host, (ushort)url.Port)
        {

        }

        protected ServerMetadata(UriBuilder url, string serverId)
            : base(url.ToString(), url.Host, (ushort)url.Port)
        {
            // Only this constructor sets ServerId, so metadata built from a plain URL or from
            // protocol, host and port keeps whatever ServerId the base gives it.
            ServerId = serverId;
        }

        //Для восстановления IP-адреса
        public void SetUrl(string url)
        {
            // Scheme, host and port are each read from the URL and then recombined, so any path,
            // query or user info in the given URL is left out of Address.
            var scheme = new UriBuilder(url).Scheme;
            var host = new UriBuilder(url).Host;
            var port = new UriBuilder(url).Port;
            var uriBuilder = new UriBuilder(scheme, host, port);
            Address = uriBuilder.ToString();
            IP = host;
            Port = (ushort)port;
            Config = CreateClientEndpointElement(Address, host, (ushort)port);
            // Clearing the cached channel factories ensures that no factory made before this call
            // is reused with the new address.
            _channelFactories.Clear();
        }

        public void ResetSettings()
        {
            // ServerId and Config are left as they are, so the server can still be matched by id
            // during a later discovery.
            IP = "";
            Port = 0;
            Address = "";
            _channelFactories.Clear();
        }
    }
}
