/*
 * Runs a loopback server thread that writes 300,000 bytes and closes the connection, then checks
 * that TcpStreamClient.StartWait returns after the close, having raised OnReadBuffer with every
 * byte in order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GARVOLIX.Client.Retranslator.Clients.Tcp;
using Xunit;

namespace GARVOLIX.Tests.Client
{
    public class StreamClientTests
    {
        [Fact]
        public void TcpClientHandsOnEverythingTheServerRelaysUntilItClosesTheStream()
        {
            var relayed = Enumerable.Range(0, 300000).Select(i => (byte)i).ToArray();
            // Port 0 lets the system pick a free port, which the client reads back through
            // LocalEndpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var server = new Thread(() =>
            {
                using (var connection = listener.AcceptTcpClient())
                {
                    connection.GetStream().Write(relayed, 0, relayed.Length);
                }
            });
            server.Start();
            try
            {
                var client = new TcpStreamClient((IPEndPoint)listener.LocalEndpoint, CancellationToken.None);
                var received = new List<byte>();
                // Appending whole buffers only matches the sent bytes if each args.Buffer holds
                // just the bytes of one read.
                client.OnReadBuffer += (sender, args) => received.AddRange(args.Buffer);

                client.StartWait();

                Assert.Equal(relayed, received.ToArray());
            }
            finally
            {
                // Joining first lets the server thread finish writing and closing before the
                // listener stops.
                server.Join();
                listener.Stop();
            }
        }
    }
}
