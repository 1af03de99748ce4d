// Stand-in for the managed wrapper of the native RTSP export library (outside code, not in the repo): it hands the work on to the ffmpeg program, with the calls 032 makes (see README).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace GARVOLIX.RtspExportWrap
{
    /// <summary>
    /// Error codes the RTSP export library reports through ErrorCallback.
    /// </summary>
    public enum ErrorCode
    {
        UnknowError,
        OpenInputFileError,
        OpenOutputFileError,
        EmptyFilename
    }

    /// <summary>
    /// Cut, concatenation, frame grab and streaming of the Matroska record files the RTSP recorder
    /// writes, each run by ffmpeg without re-encoding the streams (the frame grab encodes a JPEG).
    /// Cut and concatenation finish before they return, through the complete or error callback.
    /// Members are the ones 032 calls (Archive/Export/Processors/Cutter.cs, Concatenator.cs,
    /// Archive/ArchivePackBuilder/LocalArchivePackingBuilderFragment.cs, RecordFiles/RecordFilesImp.cs,
    /// Retranslator/Streamers/Archive/ArchiveTcpLocalRtspFileStreamer.cs).
    /// </summary>
    public static class RtspExport
    {
        private const long MillisecondsPerDay = 86400000;

        private static readonly Dictionary<IntPtr, FileCache> Caches = new Dictionary<IntPtr, FileCache>();
        private static int _lastHandle;

        public delegate void ProgressCallback(int currentFileNumber, int filesCount);

        public delegate void OperationCompleteCallback();

        public delegate void ErrorCallback(ErrorCode errorCode);

        public delegate void EndOfFile(long position);

        /// <summary>
        /// Writes the part of the input from fromMilliseconds to toMilliseconds after its start.
        /// </summary>
        public static void Cut(string inputFile, string outputFile, int fromMilliseconds, int toMilliseconds,
            ProgressCallback progress, OperationCompleteCallback complete, ErrorCallback error)
        {
            Run(new[] { inputFile }, outputFile,
                string.Format("-ss {0} -t {1} -i \"{2}\"", Seconds(fromMilliseconds), Seconds(toMilliseconds - fromMilliseconds), Local(inputFile)),
                progress, complete, error);
        }

        public static void Concatenate(string firstFile, string secondFile, string outputFile,
            ProgressCallback progress, OperationCompleteCallback complete, ErrorCallback error)
        {
            ConcatenateList(new[] { firstFile, secondFile }, 2, outputFile, progress, complete, error);
        }

        public static void ConcatenateList(string[] inputFiles, int count, string outputFile,
            ProgressCallback progress, OperationCompleteCallback complete, ErrorCallback error)
        {
            var files = inputFiles.Take(count).ToArray();
            var list = Path.GetTempFileName();
            try
            {
                File.WriteAllLines(list, files.Select(f => "file '" + Local(f ?? "").Replace("'", "'\\''") + "'"));
                Run(files, outputFile, string.Format("-f concat -safe 0 -i \"{0}\"", list), progress, complete, error);
            }
            finally
            {
                File.Delete(list);
            }
        }

        /// <summary>
        /// A frame of the file at the offset (ms), scaled to width x height when both are given, as
        /// JPEG bytes; null when there is none.
        /// </summary>
        public static byte[] GetFrame(string filePath, int width, int height, int offsetMilliseconds)
        {
            var scale = width > 0 && height > 0 ? string.Format("-s {0}x{1} ", width, height) : "";
            using (var ffmpeg = StartFFmpeg(string.Format("-ss {0} -i \"{1}\" -frames:v 1 {2}-c:v mjpeg -f image2pipe -",
                Seconds(offsetMilliseconds), Local(filePath), scale)))
            {
                var frame = new MemoryStream();
                ffmpeg.StandardOutput.BaseStream.CopyTo(frame);
                ffmpeg.WaitForExit();
                return ffmpeg.ExitCode == 0 && frame.Length > 0 ? frame.ToArray() : null;
            }
        }

        /// <summary>
        /// Streams the file as Matroska from the start position to its end. The position is a time
        /// after the file's start, or, when before it, a time whose time of day is the offset into
        /// the file. A missing file ends at once, with IntPtr.Zero.
        /// </summary>
        public static IntPtr GetFileCache(string filePath, long fileStartMilliseconds, long startMilliseconds,
            long lengthMilliseconds, EndOfFile endOfFile)
        {
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                endOfFile(0);
                return IntPtr.Zero;
            }

            var offset = startMilliseconds >= fileStartMilliseconds
                ? startMilliseconds - fileStartMilliseconds
                : startMilliseconds % MillisecondsPerDay;
            var cache = new FileCache
            {
                FFmpeg = StartFFmpeg(string.Format("-ss {0} -i \"{1}\" -map 0 -c copy -f matroska -", Seconds(offset), Local(filePath))),
                EndOfFile = endOfFile
            };
            lock (Caches)
            {
                var handle = new IntPtr(++_lastHandle);
                Caches.Add(handle, cache);
                return handle;
            }
        }

        /// <summary>
        /// Copies up to bufferSize bytes of the stream to the buffer; at its end calls EndOfFile and
        /// returns 0.
        /// </summary>
        public static int ReadFromCache(IntPtr handle, IntPtr buffer, int bufferSize)
        {
            FileCache cache;
            lock (Caches)
            {
                if (!Caches.TryGetValue(handle, out cache))
                {
                    return 0;
                }
            }

            var data = new byte[bufferSize];
            var size = cache.FFmpeg.StandardOutput.BaseStream.Read(data, 0, bufferSize);
            if (size <= 0)
            {
                cache.EndOfFile(cache.Position);
                return 0;
            }
            Marshal.Copy(data, 0, buffer, size);
            cache.Position += size;
            return size;
        }

        public static void ReleaseCacheTask(IntPtr handle)
        {
            FileCache cache;
            lock (Caches)
            {
                if (!Caches.TryGetValue(handle, out cache))
                {
                    return;
                }
                Caches.Remove(handle);
            }
            if (!cache.FFmpeg.HasExited)
            {
                cache.FFmpeg.Kill();
            }
            cache.FFmpeg.Dispose();
        }

        private static void Run(string[] inputFiles, string outputFile, string inputArguments,
            ProgressCallback progress, OperationCompleteCallback complete, ErrorCallback error)
        {
            if (string.IsNullOrEmpty(outputFile) || inputFiles.Any(string.IsNullOrEmpty))
            {
                error(ErrorCode.EmptyFilename);
                return;
            }
            if (!inputFiles.All(File.Exists))
            {
                error(ErrorCode.OpenInputFileError);
                return;
            }

            using (var ffmpeg = StartFFmpeg(string.Format("{0} -map 0 -c copy -f matroska -y \"{1}\"", inputArguments, Local(outputFile))))
            {
                ffmpeg.WaitForExit();
                if (ffmpeg.ExitCode != 0)
                {
                    error(ErrorCode.UnknowError);
                    return;
                }
            }
            progress(inputFiles.Length, inputFiles.Length);
            complete();
        }

        private static Process StartFFmpeg(string arguments)
        {
            return Process.Start(new ProcessStartInfo("ffmpeg", "-nostdin -loglevel error " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
        }

        private static string Seconds(long milliseconds)
        {
            return (milliseconds / 1000.0).ToString("0.###", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The callers build Windows paths; ffmpeg is given them with this system's separator.
        /// </summary>
        private static string Local(string path)
        {
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }

        private sealed class FileCache
        {
            public Process FFmpeg;
            public EndOfFile EndOfFile;
            public long Position;
        }
    }
}
