using System;
using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// Static wrapper over the native play library: decoding and showing files and streams,
    /// and converting them to AVI. Each call either succeeds or throws the player exception built
    /// from PLAY_GetLastError for its port.
    /// </summary>
    public sealed class DhPlay
    {
        private const string DhPlayDll = @"\Dll\dhplay.dll";

        [DllImport(DhPlayDll)]
        private static extern uint PLAY_GetLastError(int port);

        [DllImport(DhPlayDll)]
        private static extern bool PLAY_GetFreePort(out int port);

        [DllImport(DhPlayDll)]
        private static extern bool PLAY_ReleasePort(int port);

        [DllImport(DhPlayDll)]
        private static extern bool PLAY_SetStreamOpenMode(int port, StreamOpenModes mode);

        [DllImport(DhPlayDll)]
        private static extern bool PLAY_OpenStream(int port, IntPtr fileHeadBuf, uint size, uint bufPoolSize);

        [DllImport(DhPlayDll)]
        private static extern bool PLAY_CloseStream(int port);

        [DllImport(DhPlayDll, CharSet = CharSet.Ansi)]
        private static extern bool PLAY_OpenFile(int port, string fileName);

        [DllImport(DhPlayDll)]
        private static extern bool PLAY_CloseFile(int port);

        [DllImport(DhPlayDll)]
        private static extern bool PLAY_SetFileEndCallBack(int port, FFileEndCallback cbFileEnd, IntPtr userData);

        [DllImport(DhPlayDll)]
        private static extern bool PLAY_Play(int port, IntPtr hWnd);

        [DllImport(DhPlayDll)]
        private static extern bool PLAY_Stop(int port);

        [DllImport(DhPlayDll)]
        private static extern bool PLAY_InputData(int port, byte[] buffer, uint size);

        [DllImport(DhPlayDll)]
        private static extern uint PLAY_GetBufferValue(int port, BufferType bufferType);

        [DllImport(DhPlayDll)]
        private static extern uint PLAY_GetSourceBufferRemain(int port);

        [DllImport(DhPlayDll)]
        private static extern uint PLAY_GetFileTime(int port);

        [DllImport(DhPlayDll)]
        private static extern bool PLAY_SetPlayedTimeEx(int port, uint time);

        [DllImport(DhPlayDll, CharSet = CharSet.Ansi)]
        private static extern bool PLAY_StartAVIConvert(int port, string fileName, FAviConvertCallback cbAviConvert, IntPtr userData);

        [DllImport(DhPlayDll)]
        private static extern bool PLAY_StopAVIConvert(int port);

        private static GarvolixVssSdkWrapperPlayerException GetLastException(int port)
        {
            return new GarvolixVssSdkWrapperPlayerException(Vendors.Dahua, (int)PLAY_GetLastError(port));
        }

        /// <summary>
        /// The port returned here is the one every other call takes; give it back with
        /// ReleasePort.
        /// </summary>
        public static void GetFreePort(out int port)
        {
            if (!PLAY_GetFreePort(out port))
                throw GetLastException(port);
        }

        public static void ReleasePort(int port)
        {
            if (!PLAY_ReleasePort(port))
                throw GetLastException(port);
        }

        public static void SetStreamOpenMode(int port, StreamOpenModes mode)
        {
            if (!PLAY_SetStreamOpenMode(port, mode))
                throw GetLastException(port);
        }

        public static void OpenStream(int port, IntPtr fileHeadBuf, uint size, uint bufPoolSize)
        {
            if (!PLAY_OpenStream(port, fileHeadBuf, size, bufPoolSize))
                throw GetLastException(port);
        }

        public static void CloseStream(int port)
        {
            if (!PLAY_CloseStream(port))
                throw GetLastException(port);
        }

        public static void OpenFile(int port, string fileName)
        {
            if (!PLAY_OpenFile(port, fileName))
                throw GetLastException(port);
        }

        public static void CloseFile(int port)
        {
            if (!PLAY_CloseFile(port))
                throw GetLastException(port);
        }

        /// <summary>
        /// The delegate is handed to native code; keep it referenced while the file is open.
        /// </summary>
        public static void SetFileEndCallBack(int port, FFileEndCallback cbFileEnd)
        {
            if (!PLAY_SetFileEndCallBack(port, cbFileEnd, IntPtr.Zero))
                throw GetLastException(port);
        }

        public static void Play(int port, IntPtr hWnd)
        {
            if (!PLAY_Play(port, hWnd))
                throw GetLastException(port);
        }

        public static void Stop(int port)
        {
            if (!PLAY_Stop(port))
                throw GetLastException(port);
        }

        /// <summary>
        /// Returns false without throwing while the source buffer is full, so the caller can
        /// offer the same data again later.
        /// </summary>
        public static bool InputData(int port, byte[] buffer, int size)
        {
            return PLAY_InputData(port, buffer, (uint)size);
        }

        public static uint GetBufferValue(int port, BufferType bufferType)
        {
            return PLAY_GetBufferValue(port, bufferType);
        }

        public static uint GetSourceBufferRemain(int port)
        {
            return PLAY_GetSourceBufferRemain(port);
        }

        /// <summary>
        /// The length of the open file in whole seconds.
        /// </summary>
        public static uint GetFileTime(int port)
        {
            return PLAY_GetFileTime(port);
        }

        /// <summary>
        /// Moves playback to the given offset from the start of the file, in milliseconds.
        /// </summary>
        public static void SetPlayedTimeEx(int port, uint time)
        {
            if (!PLAY_SetPlayedTimeEx(port, time))
                throw GetLastException(port);
        }

        /// <summary>
        /// The callback asks for the next file name whenever the media changes; keep the delegate
        /// referenced until StopAviConvert.
        /// </summary>
        public static void StartAviConvert(int port, string fileName, FAviConvertCallback cbAviConvert)
        {
            if (!PLAY_StartAVIConvert(port, fileName, cbAviConvert, IntPtr.Zero))
                throw GetLastException(port);
        }

        public static void StopAviConvert(int port)
        {
            if (!PLAY_StopAVIConvert(port))
                throw GetLastException(port);
        }

        [DllImport(DhPlayDll)]
        private static extern bool PLAY_Pause(int port, uint pause);

        /// <summary>
        /// Freezes (pause = true) or resumes decoding on the port.
        /// </summary>
        public static void Pause(int port, bool pause)
        {
            if (!PLAY_Pause(port, pause ? 1u : 0u))
                throw GetLastException(port);
        }
    }
}
