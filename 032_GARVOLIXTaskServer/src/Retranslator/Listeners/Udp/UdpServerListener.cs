/*
 * Sends the frames of a video stream to a multicast group over UDP, with no wait for any client to
 * connect. The constructor joins the group given by address and port and keeps the target
 * endpoint. Starting calls RaseOnClientConnected at once, because nothing arrives from the network
 * to mark a connection. Each frame passed to NewFrameDataInternal is cut into datagrams of at most
 * 65000 bytes, which are sent in order. Stopping leaves the group and closes the socket.
 */
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GARVOLIX.TaskServer.Retranslator.Listeners.Udp
{
    //Udp слушатель начального реплея
    internal sealed class UdpServerListener : BaseListener
    {
        private readonly UdpClient _udpClient;

        /// <summary>
        /// The parsed group address serves both as the send target and as the group that is joined.
        /// StopInternal later leaves the group through the endpoint's address.
        /// </summary>
        public UdpServerListener(string mcastip, int mcastPort, CancellationTokenSource cancellationSource) : base(cancellationSource)
        {
            IPAddress mcastGroup;

            IPAddress.TryParse(mcastip, out mcastGroup);

            _ipEndPoint = new IPEndPoint(mcastGroup, mcastPort);

            _udpClient = new UdpClient();
            _udpClient.JoinMulticastGroup(mcastGroup);
        }

        //внутренний метод запуска сервера
        protected override void StartInternal()
        {
            // UDP multicast has no handshake, so the connected notification is raised as soon as
            // the listener starts.
            RaseOnClientConnected();
        }
        //остановка сервера
        protected override void StopInternal()
        {
            // Any error while leaving the group or closing the socket is swallowed, so stopping
            // never throws from here.
            try
            {
                _udpClient.DropMulticastGroup(_ipEndPoint.Address);
                _udpClient.Close();
            }
            catch
            {
            }
        }
        //новый кадр с видеопотока
        public override void NewFrameDataInternal(byte[] buffer)
        {
            SentToSocket(buffer);
        }
        //внутренний метод отправки кадра
        private void SentToSocket(byte[] buffer)
        {
            if (_udpClient == null)
            {
              
            }
            else
            {
                var size = 65000;

                // Example for a 150000-byte frame: datagrams of 65000, 65000 and 20000 bytes are
                // sent, and the short third one ends the loop.
                for (int p = 0; p <= buffer.Length; p += size)
                {
                    byte[] tmp;

                    if (buffer.Length - p >= size)
                    {
                        tmp = new byte[size];
                    }
                    else
                    {
                        // The last chunk shrinks size to the bytes left, so Array.Copy never reads
                        // past the end of the buffer.
                        size = buffer.Length - p;
                        tmp = new byte[size];
                    }

                    System.Array.Copy(buffer, p, tmp, 0, size);
                    _udpClient.Send(tmp, tmp.Length, _ipEndPoint);

                    // A datagram shorter than the full size is the last one of the frame.
                    if (tmp.Length < 65000)
                        break;
                }
            }
        }
    }
}
