using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GARVOLIX.Client.Retranslator.Clients.Udp
{
    /// <summary>
    /// Reads a stream the server relays to a UDP multicast group: joins the group of the endpoint
    /// it gave and takes the datagrams that come from that server.
    /// </summary>
    internal class UdpStreamClient : BaseClientStreamer
    {
        private readonly IPAddress _serverIp;
        private readonly IPEndPoint _endpoint;
        private UdpClient _udpClient;

        public UdpStreamClient(IPAddress serverIp, IPEndPoint endpoint, CancellationToken cancellationToken)
            : base(cancellationToken)
        {
            _serverIp = serverIp;
            _endpoint = endpoint;
        }

        protected override void StartInternal()
        {
            _udpClient = new UdpClient();
            // Other readers of the same group on this machine share the port.
            _udpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            _udpClient.Client.Bind(new IPEndPoint(IPAddress.Any, _endpoint.Port));
            _udpClient.JoinMulticastGroup(_endpoint.Address);
        }

        /// <summary>
        /// A multicast stream has no end of its own; it runs until stopped. Datagrams from other
        /// senders in the group, and the empty ones the server sends after a frame of an exact
        /// multiple of its datagram size, are skipped.
        /// </summary>
        protected override byte[] ReadBuffer()
        {
            var remote = new IPEndPoint(IPAddress.Any, 0);
            var datagram = _udpClient.Receive(ref remote);
            return remote.Address.Equals(_serverIp) ? datagram : new byte[0];
        }

        protected override void StopInternal()
        {
            var udpClient = _udpClient;
            if (udpClient != null)
            {
                try
                {
                    udpClient.DropMulticastGroup(_endpoint.Address);
                }
                catch (System.Exception ex) when (ex is SocketException || ex is System.ObjectDisposedException)
                {
                    // The socket may already be closed: leaving the group is then moot.
                }
                udpClient.Close();
            }
        }
    }
}
