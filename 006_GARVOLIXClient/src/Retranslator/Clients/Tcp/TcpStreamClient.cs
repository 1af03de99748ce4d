/*
 * Connects to the endpoint the server gave and returns each chunk read from the socket as its own
 * array until the server closes the connection. StartInternal must run before ReadBuffer, and
 * StopInternal closes the socket.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GARVOLIX.Client.Retranslator.Clients.Tcp
{
    /// <summary>
    /// Reads a stream the server relays over a TCP connection to the endpoint it gave.
    /// </summary>
    internal class TcpStreamClient : BaseClientStreamer
    {
        private readonly IPEndPoint _ipEndPoint;

        protected TcpClient _tcpClient;
        protected byte[] _buffer;

        public TcpStreamClient(IPEndPoint ipEndPoint, CancellationToken cancellationToken)
            : base(cancellationToken)
        {
            _ipEndPoint = ipEndPoint;
        }

        protected override void StartInternal()
        {
            _tcpClient = new TcpClient(_ipEndPoint.AddressFamily);
            _tcpClient.Connect(_ipEndPoint);
            // The reused read buffer matches the socket's receive buffer size, so one read can
            // take all the socket buffer holds.
            _buffer = new byte[_tcpClient.ReceiveBufferSize];
        }

        /// <summary>
        /// The server closing the connection ends the stream.
        /// </summary>
        protected override byte[] ReadBuffer()
        {
            var read = _tcpClient.GetStream().Read(_buffer, 0, _buffer.Length);
            if (read <= 0)
            {
                return null;
            }
            // Each chunk is copied out because _buffer is overwritten by the next read.
            var buffer = new byte[read];
            Array.Copy(_buffer, buffer, read);
            return buffer;
        }

        protected override void StopInternal()
        {
            // The field is read once, so the null check and Close act on the same client.
            var tcpClient = _tcpClient;
            if (tcpClient != null)
            {
                tcpClient.Close();
            }
        }
    }
}
