// Stand-in for the managed wrapper of the native RTSP recorder library (outside code, not in the repo): it hands the work on to the ffmpeg program, with the calls 032 makes (see README).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace GARVOLIX.RtspRecorderWrap
{
    /// <summary>
    /// Error codes the RTSP recorder reports through ErrorCallback.
    /// </summary>
    public enum ErrorCode
    {
        UnknowError,
        Disconnect,
        OpenInputFileError,
        OpenOutputFileError,
        EmptyFilename,
        RecievedCallbackIsNull,
        AllocCallbackError,
        OutputFormatNotMatchFormat,
        VideoStreamNotExist,
        WriteHeaderError,
        OpenInputDictionaryError,
        OpenInputFindStreamError
    }

    /// <summary>
    /// Reads a stream with ffmpeg, copied without re-encoding into Matroska (video, then the first
    /// audio track), and hands it to the callbacks. The file header (all before the first cluster)
    /// goes to the data callback marked as header data before the first cluster that begins with a
    /// video key frame, and again before the next such cluster after WriteHeader; nothing is handed
    /// on before the first header. Each cluster follows in packets of at most BufferSize bytes, its
    /// last packet shorter, so a packet of exactly BufferSize bytes is continued by the next.
    /// GetHeader hands the header to the header callback. A stream that gives no header within the
    /// timeout fails the start with OpenInputFileError; one that ends later is reported as
    /// Disconnect. Members are the ones 032 calls (ArchiveService/Recording/RecordingStrategy/RtspRecorder.cs).
    /// </summary>
    public static class RtspRecorder
    {
        private const int BufferSize = 65536;
        private const int DefaultTimeout = 10000;
        private const long SegmentId = 0x18538067, ClusterId = 0x1F43B675, SimpleBlockId = 0xA3, VideoTrack = 1;

        private static readonly Dictionary<IntPtr, Recorder> Recorders = new Dictionary<IntPtr, Recorder>();
        private static int _lastHandle;

        public delegate void RecieveDataCallback(byte[] buf, int bufSize, bool isHeaderData);

        public delegate void RecieveHeaderCallback(byte[] buf, int bufSize);

        public delegate void ErrorCallback(string rtspPath, ErrorCode errorCode);

        /// <summary>
        /// Returns once the stream's header has arrived, or IntPtr.Zero after reporting the error.
        /// The timeout (ms, 0 for the default) bounds the wait and, for RTSP, each socket read.
        /// </summary>
        public static IntPtr StartCallbackRecord(string rtsp, int timeout, bool useTcp,
            RecieveDataCallback dataCallback, RecieveHeaderCallback headerCallback, ErrorCallback errorCallback)
        {
            if (string.IsNullOrEmpty(rtsp))
            {
                errorCallback(rtsp, ErrorCode.EmptyFilename);
                return IntPtr.Zero;
            }

            var recorder = new Recorder(rtsp, timeout, useTcp, dataCallback, headerCallback, errorCallback);
            if (!recorder.WaitHeader(timeout > 0 ? timeout : DefaultTimeout))
            {
                recorder.Fail(ErrorCode.OpenInputFileError);
                recorder.Stop();
                return IntPtr.Zero;
            }

            lock (Recorders)
            {
                var handle = new IntPtr(++_lastHandle);
                Recorders.Add(handle, recorder);
                return handle;
            }
        }

        public static uint GetBufferSize(IntPtr recorder)
        {
            return BufferSize;
        }

        public static void Stop(IntPtr recorder)
        {
            Recorder stopped;
            lock (Recorders)
            {
                if (!Recorders.TryGetValue(recorder, out stopped))
                {
                    return;
                }
                Recorders.Remove(recorder);
            }
            stopped.Stop();
        }

        /// <summary>
        /// Asks for the header in the data ahead of the next key frame, which starts a new file.
        /// </summary>
        public static bool WriteHeader(IntPtr recorder)
        {
            var found = Find(recorder);
            if (found == null)
            {
                return false;
            }
            found.HeaderRequested = true;
            return true;
        }

        public static bool GetHeader(IntPtr recorder)
        {
            var found = Find(recorder);
            return found != null && found.HandHeader();
        }

        private static Recorder Find(IntPtr recorder)
        {
            lock (Recorders)
            {
                Recorder found;
                return Recorders.TryGetValue(recorder, out found) ? found : null;
            }
        }

        /// <summary>
        /// Reads an element's ID and size (long.MaxValue when unknown), copying their bytes to raw;
        /// false at the end of the data.
        /// </summary>
        private static bool ReadHead(Stream input, Stream raw, out long id, out long size)
        {
            id = ReadNumber(input, raw, false);
            size = id < 0 ? -1 : ReadNumber(input, raw, true);
            return size >= 0;
        }

        /// <summary>
        /// An EBML variable-length number: an element ID keeps its length marker, a size does not.
        /// </summary>
        private static long ReadNumber(Stream input, Stream raw, bool isSize)
        {
            var first = input.ReadByte();
            if (first <= 0)
            {
                return -1;
            }
            raw.WriteByte((byte) first);
            var length = 1;
            while ((first & (0x80 >> (length - 1))) == 0)
            {
                length++;
            }
            long value = isSize ? first & (0xFF >> length) : first;
            var unknown = value == 0xFF >> length;
            for (var i = 1; i < length; i++)
            {
                var next = input.ReadByte();
                if (next < 0)
                {
                    return -1;
                }
                raw.WriteByte((byte) next);
                value = (value << 8) | (uint) next;
                unknown &= next == 0xFF;
            }
            return isSize && unknown ? long.MaxValue : value;
        }

        private static bool StartsWithKeyFrame(byte[] cluster, int headLength)
        {
            var children = new MemoryStream(cluster, headLength, cluster.Length - headLength);
            long id, size;
            while (ReadHead(children, Stream.Null, out id, out size))
            {
                var start = children.Position;
                if (id == SimpleBlockId && ReadNumber(children, Stream.Null, true) == VideoTrack)
                {
                    children.Position += 2;
                    return (children.ReadByte() & 0x80) != 0;
                }
                children.Position = start + size;
            }
            return false;
        }

        private sealed class Recorder
        {
            private readonly string _url;
            private readonly RecieveDataCallback _data;
            private readonly RecieveHeaderCallback _header;
            private readonly ErrorCallback _error;
            private readonly Process _ffmpeg;
            private readonly Thread _reader;
            private readonly ManualResetEvent _headerArrived = new ManualResetEvent(false);
            private volatile bool _stopped;
            private bool _headerSent;
            private byte[] _fileHeader;

            public volatile bool HeaderRequested = true;

            public Recorder(string url, int timeout, bool useTcp, RecieveDataCallback data, RecieveHeaderCallback header, ErrorCallback error)
            {
                _url = url;
                _data = data;
                _header = header;
                _error = error;
                var input = url.StartsWith("rtsp://", StringComparison.OrdinalIgnoreCase)
                    ? string.Format("-rtsp_transport {0} {1}", useTcp ? "tcp" : "udp", timeout > 0 ? "-timeout " + timeout * 1000L + " " : "")
                    : "";
                // Clusters end at video key frames, or after 2 s of media, so that a new file can
                // begin at a cluster.
                _ffmpeg = Process.Start(new ProcessStartInfo("ffmpeg", string.Format(
                    "-nostdin -loglevel error {0}-i \"{1}\" -map 0:v:0 -map 0:a:0? -c copy -cluster_size_limit 100M -cluster_time_limit 2000 -f matroska -",
                    input, url)) { UseShellExecute = false, RedirectStandardOutput = true });
                _reader = new Thread(Read) { IsBackground = true, Name = "RtspRecorder " + url };
                _reader.Start();
            }

            public bool WaitHeader(int timeout)
            {
                _headerArrived.WaitOne(timeout);
                return _fileHeader != null;
            }

            public bool HandHeader()
            {
                var fileHeader = _fileHeader;
                if (fileHeader == null)
                {
                    return false;
                }
                _header(fileHeader, fileHeader.Length);
                return true;
            }

            /// <summary>
            /// Reports the error once, unless the recorder was stopped.
            /// </summary>
            public void Fail(ErrorCode errorCode)
            {
                lock (this)
                {
                    if (_stopped)
                    {
                        return;
                    }
                    _stopped = true;
                }
                _error(_url, errorCode);
            }

            public void Stop()
            {
                _stopped = true;
                try
                {
                    if (!_ffmpeg.HasExited)
                    {
                        _ffmpeg.Kill();
                    }
                }
                catch (InvalidOperationException)
                {
                }
                if (Thread.CurrentThread != _reader)
                {
                    _reader.Join(5000);
                }
            }

            private void Read()
            {
                var output = _ffmpeg.StandardOutput.BaseStream;
                var fileHeader = new MemoryStream();
                try
                {
                    long id, size;
                    var head = new MemoryStream();
                    while (!_stopped && ReadHead(output, head, out id, out size))
                    {
                        // The segment's size is unknown in a stream: its children follow.
                        if (id != SegmentId)
                        {
                            var element = new byte[head.Length + size];
                            head.Position = 0;
                            head.Read(element, 0, (int) head.Length);
                            var read = (int) head.Length;
                            int count;
                            while (read < element.Length && (count = output.Read(element, read, element.Length - read)) > 0)
                            {
                                read += count;
                            }
                            if (read < element.Length)
                            {
                                break;
                            }
                            head.SetLength(0);
                            if (id == ClusterId)
                            {
                                if (_fileHeader == null)
                                {
                                    _fileHeader = fileHeader.ToArray();
                                    _headerArrived.Set();
                                }
                                HandCluster(element, element.Length - (int) size);
                            }
                            else if (_fileHeader == null)
                            {
                                fileHeader.Write(element, 0, element.Length);
                            }
                            continue;
                        }
                        head.WriteTo(fileHeader);
                        head.SetLength(0);
                    }
                }
                catch (IOException)
                {
                }
                Fail(_fileHeader == null ? ErrorCode.OpenInputFileError : ErrorCode.Disconnect);
                _headerArrived.Set();
                _ffmpeg.WaitForExit(1000);
                _ffmpeg.Dispose();
            }

            private void HandCluster(byte[] cluster, int headLength)
            {
                if (HeaderRequested && StartsWithKeyFrame(cluster, headLength))
                {
                    HeaderRequested = false;
                    _headerSent = true;
                    _data(_fileHeader, _fileHeader.Length, true);
                }
                for (var offset = 0; _headerSent && !_stopped && offset < cluster.Length;)
                {
                    var length = Math.Min(BufferSize, cluster.Length - offset);
                    if (offset + length == cluster.Length && length == BufferSize)
                    {
                        length--;
                    }
                    var packet = new byte[length];
                    Buffer.BlockCopy(cluster, offset, packet, 0, length);
                    _data(packet, length, false);
                    offset += length;
                }
            }
        }
    }
}
