// Stand-in for the managed wrapper of the native RTSP export library (outside code, not in the repo): DllImport declarations only, as 032 and 005 call them (see README).
using System;
using System.Runtime.InteropServices;

namespace GARVOLIX.RtspExportWrap
{
    /// <summary>
    /// Error codes the native RTSP export library reports through ErrorCallback.
    /// </summary>
    public enum ErrorCode
    {
        UnknowError,
        OpenInputFileError,
        OpenOutputFileError,
        EmptyFilename
    }

    /// <summary>
    /// Managed side of the native RTSP export library (cut, concatenate, frame grab and file cache
    /// of .mkv record files). The library itself is outside code: only the calls are declared.
    /// Members are the ones 032 calls (Archive/Export/Processors/Cutter.cs, Concatenator.cs,
    /// Archive/ArchivePackBuilder/LocalArchivePackingBuilderFragment.cs, RecordFiles/RecordFilesImp.cs,
    /// Retranslator/Streamers/Archive/ArchiveTcpLocalRtspFileStreamer.cs).
    /// </summary>
    public static class RtspExport
    {
        private const string Library = "RtspExport";

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void ProgressCallback(int currentFileNumber, int filesCount);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OperationCompleteCallback();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void ErrorCallback(ErrorCode errorCode);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void EndOfFile(long position);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void Cut(string inputFile, string outputFile, int fromMilliseconds, int toMilliseconds,
            ProgressCallback progress, OperationCompleteCallback complete, ErrorCallback error);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void Concatenate(string firstFile, string secondFile, string outputFile,
            ProgressCallback progress, OperationCompleteCallback complete, ErrorCallback error);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void ConcatenateList(string[] inputFiles, int count, string outputFile,
            ProgressCallback progress, OperationCompleteCallback complete, ErrorCallback error);

        /// <summary>
        /// A frame of the file at the offset (ms), scaled to width x height, as image bytes.
        /// </summary>
        public static byte[] GetFrame(string filePath, int width, int height, int offsetMilliseconds)
        {
            IntPtr data;
            var size = GetFrameNative(filePath, width, height, offsetMilliseconds, out data);
            if (size <= 0 || data == IntPtr.Zero)
            {
                return null;
            }
            try
            {
                var frame = new byte[size];
                Marshal.Copy(data, frame, 0, size);
                return frame;
            }
            finally
            {
                ReleaseFrameNative(data);
            }
        }

        [DllImport(Library, EntryPoint = "GetFrame", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int GetFrameNative(string filePath, int width, int height, int offsetMilliseconds, out IntPtr data);

        [DllImport(Library, EntryPoint = "ReleaseFrame", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ReleaseFrameNative(IntPtr data);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern IntPtr GetFileCache(string filePath, long fileStartMilliseconds, long startMilliseconds,
            long lengthMilliseconds, EndOfFile endOfFile);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ReadFromCache(IntPtr handle, IntPtr buffer, int bufferSize);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern void ReleaseCacheTask(IntPtr handle);
    }
}
