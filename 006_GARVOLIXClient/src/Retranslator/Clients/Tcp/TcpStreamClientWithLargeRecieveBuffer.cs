/*
 * A TCP stream client that, once the base start has run, enlarges both the socket receive buffer
 * and the read array.
 */
using System.Net;
using System.Threading;

namespace GARVOLIX.Client.Retranslator.Clients.Tcp
{
    internal class TcpStreamClientWithLargeRecieveBuffer : TcpStreamClient
    {
        public TcpStreamClientWithLargeRecieveBuffer(IPEndPoint ipEndPoint, CancellationToken cancellationToken)
            : base(ipEndPoint, cancellationToken)
        {
        }

        protected override void StartInternal()
        {
            base.StartInternal();

            // Both are set to 1048576 bytes (1 MiB) after base.StartInternal, so they replace
            // whatever the base set.
            _tcpClient.ReceiveBufferSize = 1048576;
            _buffer = new byte[1048576];
        }
    }
}
