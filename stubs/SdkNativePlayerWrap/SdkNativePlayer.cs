// Stand-in for the managed wrapper of the native vendor-SDK file player library (outside code, not in the repo): DllImport declarations only, as 032 calls them (see README).
using System.Runtime.InteropServices;

namespace GARVOLIX.SdkNativePlayerWrap
{
    /// <summary>
    /// Managed side of the native player of vendor-SDK record files. The library itself is
    /// outside code: only the calls are declared. Members are the ones 032 calls
    /// (Retranslator/Streamers/Archive/ArchiveTcpLocalFileStreamer.cs).
    /// </summary>
    public static class SdkNativePlayer
    {
        private const string Library = "SdkNativePlayer";

        /// <summary>
        /// Byte offset in the vendor's record file at the given time (ms from the file start).
        /// </summary>
        [DllImport(Library, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern bool SeekPositionByTime(int vendor, string filePath, uint milliseconds, ref uint byteOffset);
    }
}
