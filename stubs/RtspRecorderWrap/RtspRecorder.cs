// Stand-in for the managed wrapper of the native RTSP recorder library (outside code, not in the repo): DllImport declarations only, as 032 calls them (see README).
using System;
using System.Runtime.InteropServices;

namespace GARVOLIX.RtspRecorderWrap
{
    /// <summary>
    /// Error codes the native RTSP recorder reports through ErrorCallback.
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
    /// Managed side of the native RTSP recorder: reads an RTSP stream and hands its data and
    /// file header to callbacks. The library itself is outside code: only the calls are declared.
    /// Members are the ones 032 calls (ArchiveService/Recording/RecordingStrategy/RtspRecorder.cs).
    /// </summary>
    public static class RtspRecorder
    {
        private const string Library = "RtspRecorder";

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void RecieveDataCallback(
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] buf, int bufSize, bool isHeaderData);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void RecieveHeaderCallback(
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] buf, int bufSize);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public delegate void ErrorCallback(string rtspPath, ErrorCode errorCode);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern IntPtr StartCallbackRecord(string rtsp, int timeout, bool useTcp,
            RecieveDataCallback dataCallback, RecieveHeaderCallback headerCallback, ErrorCallback errorCallback);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint GetBufferSize(IntPtr recorder);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Stop(IntPtr recorder);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool WriteHeader(IntPtr recorder);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GetHeader(IntPtr recorder);
    }
}
