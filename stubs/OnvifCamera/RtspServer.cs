// Part of the ONVIF camera stand-in (see Camera.cs): its RTSP stream. ffmpeg has no RTSP server
// mode, so the camera serves RTSP itself in the plainest form: when the first player asks for the
// stream (DESCRIBE), it starts ffmpeg making a test picture (lavfi testsrc, H.264) and publishing it
// to this server (ANNOUNCE/RECORD, RTP interleaved on TCP); it hands the publisher's SDP to players
// and relays the RTP packets to every player that is PLAYing, interleaved on its RTSP connection
// (RTP over TCP, which ffmpeg's RTSP client falls back to after the 461 answer to UDP). Every path
// gives the same picture; no RTSP login is asked.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace GARVOLIX.OnvifCamera
{
    internal sealed class RtspServer : IDisposable
    {
        private readonly object _lock = new object();
        private readonly TcpListener _listener;
        private readonly Func<Encoder> _picture;
        private readonly List<Connection> _players = new List<Connection>();
        private Process _ffmpeg;
        private string _sdp;
        private bool _disposed;

        public RtspServer(int port, Func<Encoder> picture)
        {
            _listener = new TcpListener(IPAddress.Any, port);
            _picture = picture;
        }

        public int Port
        {
            get { return ((IPEndPoint)_listener.LocalEndpoint).Port; }
        }

        public void Start()
        {
            _listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client;
                    try
                    {
                        client = _listener.AcceptTcpClient();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    new Thread(() => Serve(new Connection(client))) { IsBackground = true }.Start();
                }
            }) { IsBackground = true, Name = "RtspServer" }.Start();
        }

        public void Dispose()
        {
            lock (_lock)
            {
                _disposed = true;
                StopPublisher();
            }
            _listener.Stop();
        }

        private void Serve(Connection connection)
        {
            var isPublisher = false;
            try
            {
                while (true)
                {
                    var first = connection.Stream.ReadByte();
                    if (first < 0)
                    {
                        return;
                    }
                    if (first == '$')
                    {
                        // Interleaved RTP/RTCP: the publisher's packets go on to the players; a
                        // player's receiver reports are dropped.
                        var channel = connection.Stream.ReadByte();
                        var length = connection.Stream.ReadByte() << 8 | connection.Stream.ReadByte();
                        var packet = new byte[length];
                        ReadFully(connection.Stream, packet);
                        if (isPublisher)
                        {
                            Relay(connection, channel, packet);
                        }
                        continue;
                    }

                    var lines = new List<string> { (char)first + connection.ReadLine() };
                    string line;
                    while ((line = connection.ReadLine()) != "")
                    {
                        lines.Add(line);
                    }
                    var headers = lines.Skip(1).Select(l => l.Split(new[] { ':' }, 2))
                        .Where(p => p.Length == 2).ToDictionary(p => p[0].Trim(), p => p[1].Trim(), StringComparer.OrdinalIgnoreCase);
                    string value;
                    var body = new byte[headers.TryGetValue("Content-Length", out value) ? int.Parse(value) : 0];
                    ReadFully(connection.Stream, body);
                    var request = lines[0].Split(' ');
                    var answer = Answer(connection, request[0], request[1], headers, Encoding.UTF8.GetString(body), ref isPublisher);
                    connection.Send(Encoding.UTF8.GetBytes(string.Format("RTSP/1.0 {0}\r\nCSeq: {1}\r\n{2}\r\n{3}",
                        answer[0], headers.TryGetValue("CSeq", out value) ? value : "0", answer[1], answer.Length > 2 ? answer[2] : "")));
                    if (request[0] == "TEARDOWN")
                    {
                        return;
                    }
                }
            }
            catch (Exception)
            {
                // The peer has gone or spoke something else.
            }
            finally
            {
                lock (_lock)
                {
                    _players.Remove(connection);
                    if (isPublisher)
                    {
                        // The stream is lost: its players are dropped, and the next DESCRIBE starts it again.
                        StopPublisher();
                    }
                }
                connection.Client.Close();
            }
        }

        /// <summary>
        /// The status, the headers and the body, if any, of the answer.
        /// </summary>
        private string[] Answer(Connection connection, string method, string url, IDictionary<string, string> headers, string body, ref bool isPublisher)
        {
            // Every connection gets the same fixed session id, and no request is checked against a
            // Session header it sends. RTSP as RFC 2326 sets it out has the server give each
            // session its own identifier and match later requests to it.
            const string session = "Session: 1\r\n";
            switch (method)
            {
                case "OPTIONS":
                    return new[] { "200 OK", "Public: OPTIONS, DESCRIBE, ANNOUNCE, SETUP, PLAY, RECORD, TEARDOWN, GET_PARAMETER\r\n" };
                case "ANNOUNCE":
                    isPublisher = true;
                    lock (_lock)
                    {
                        _sdp = body;
                        Monitor.PulseAll(_lock);
                    }
                    return new[] { "200 OK", "" };
                case "DESCRIBE":
                    var sdp = WaitForStream();
                    if (sdp == null)
                    {
                        return new[] { "503 Service Unavailable", "" };
                    }
                    return new[] { "200 OK", string.Format("Content-Base: {0}/\r\nContent-Type: application/sdp\r\nContent-Length: {1}\r\n",
                        url.TrimEnd('/'), Encoding.UTF8.GetByteCount(sdp)), sdp };
                case "SETUP":
                    string transport;
                    headers.TryGetValue("Transport", out transport);
                    var interleaved = Regex.Match(transport ?? "", @"interleaved=(\d+)");
                    var track = Regex.Match(url, @"streamid=(\d+)");
                    if (!interleaved.Success || !transport.Contains("RTP/AVP/TCP"))
                    {
                        return new[] { "461 Unsupported Transport", "" };
                    }
                    // Track n is sent on the channel the peer chose for it, its RTCP on the next one.
                    connection.Channels[track.Success ? int.Parse(track.Groups[1].Value) : 0] = int.Parse(interleaved.Groups[1].Value);
                    return new[] { "200 OK", session + "Transport: " + transport + "\r\n" };
                case "PLAY":
                    lock (_lock)
                    {
                        _players.Add(connection);
                    }
                    return new[] { "200 OK", session + "Range: npt=0.000-\r\n" };
                case "RECORD":
                // GET_PARAMETER gets an empty 200 whatever its body names, so it only keeps the
                // connection alive. Under RFC 2326 the server answers with the values of the
                // parameters asked for.
                case "GET_PARAMETER":
                case "TEARDOWN":
                    return new[] { "200 OK", session };
                default:
                    return new[] { "405 Method Not Allowed", "" };
            }
        }

        private string WaitForStream()
        {
            lock (_lock)
            {
                if (_ffmpeg != null && _ffmpeg.HasExited)
                {
                    StopPublisher();
                }
                if (_sdp == null && _ffmpeg == null && !_disposed)
                {
                    var picture = _picture();
                    _ffmpeg = Process.Start(new ProcessStartInfo("ffmpeg", string.Format(
                        "-hide_banner -loglevel error -re -f lavfi -i testsrc=size={0}x{1}:rate={2} -c:v libx264 -preset ultrafast -tune zerolatency " +
                        "-pix_fmt yuv420p -g {3} -f rtsp -rtsp_transport tcp rtsp://127.0.0.1:{4}/publish",
                        picture.Width, picture.Height, picture.FrameRate, Math.Max(picture.GovLength, 1), Port))
                    {
                        UseShellExecute = false,
                        RedirectStandardInput = true
                    });
                }
                var until = DateTime.UtcNow.AddSeconds(10);
                while (_sdp == null && DateTime.UtcNow < until && !_disposed)
                {
                    Monitor.Wait(_lock, TimeSpan.FromMilliseconds(200));
                }
                return _sdp;
            }
        }

        private void Relay(Connection publisher, int channel, byte[] packet)
        {
            Connection[] players;
            lock (_lock)
            {
                players = _players.ToArray();
            }
            var track = publisher.Channels.FirstOrDefault(c => c.Value == channel - channel % 2).Key;
            foreach (var player in players)
            {
                int playerChannel;
                if (!player.Channels.TryGetValue(track, out playerChannel))
                {
                    continue;
                }
                var frame = new byte[packet.Length + 4];
                frame[0] = (byte)'$';
                frame[1] = (byte)(playerChannel + channel % 2);
                frame[2] = (byte)(packet.Length >> 8);
                frame[3] = (byte)packet.Length;
                Buffer.BlockCopy(packet, 0, frame, 4, packet.Length);
                try
                {
                    player.Send(frame);
                }
                catch (Exception)
                {
                    lock (_lock)
                    {
                        _players.Remove(player);
                    }
                    player.Client.Close();
                }
            }
        }

        /// <summary>
        /// Called under the lock.
        /// </summary>
        private void StopPublisher()
        {
            _sdp = null;
            foreach (var player in _players)
            {
                player.Client.Close();
            }
            _players.Clear();
            if (_ffmpeg != null)
            {
                try
                {
                    _ffmpeg.StandardInput.Write('q');
                    _ffmpeg.StandardInput.Flush();
                    if (!_ffmpeg.WaitForExit(3000))
                    {
                        _ffmpeg.Kill();
                    }
                }
                catch (Exception)
                {
                    // It has ended by itself.
                }
                _ffmpeg.Dispose();
                _ffmpeg = null;
            }
        }

        private static void ReadFully(Stream stream, byte[] buffer)
        {
            for (var read = 0; read < buffer.Length;)
            {
                var count = stream.Read(buffer, read, buffer.Length - read);
                if (count <= 0)
                {
                    throw new EndOfStreamException();
                }
                read += count;
            }
        }

        private sealed class Connection
        {
            public readonly TcpClient Client;
            public readonly NetworkStream Stream;
            public readonly Dictionary<int, int> Channels = new Dictionary<int, int>();

            public Connection(TcpClient client)
            {
                Client = client;
                Client.SendTimeout = 5000;
                Stream = client.GetStream();
            }

            public string ReadLine()
            {
                var line = new StringBuilder();
                int c;
                while ((c = Stream.ReadByte()) != '\n')
                {
                    if (c < 0)
                    {
                        throw new EndOfStreamException();
                    }
                    if (c != '\r')
                    {
                        line.Append((char)c);
                    }
                }
                return line.ToString();
            }

            public void Send(byte[] data)
            {
                lock (this)
                {
                    Stream.Write(data, 0, data.Length);
                }
            }
        }
    }
}
