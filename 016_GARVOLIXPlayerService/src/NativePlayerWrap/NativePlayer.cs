/*
 * Binds the player service to the exports of NativePlayer.dll through P/Invoke, all using the
 * Cdecl calling convention. The three Get*Player functions create a native player that draws into
 * the given window. The other functions control that player through the returned IntPtr until
 * ReleasePlayer is called. String parameters are marshaled as ANSI, and bool results and arguments
 * are marshaled as a single byte.
 */
using System;
using System.Runtime.InteropServices;

namespace GARVOLIX.NativePlayerWrap
{
    /// <summary>
    /// Declarations of the native decoder/renderer library that draws a stream into a window
    /// handle. The library is the device side and is not in the repo: the players compile against
    /// these declarations. Every call but the Get*Player ones takes the player handle they return.
    /// </summary>
    public static class NativePlayer
    {
        /// <summary>
        /// The loader resolves the DLL at the first call of any function below, not when the class
        /// loads; if the DLL is missing, that call throws DllNotFoundException.
        /// </summary>
        private const string NativePlayerDll = "NativePlayer.dll";

        /// <summary>
        /// Native code calls this with the player handle, a pointer to the frame data and its size
        /// in bytes. The managed delegate passed in must stay referenced as long as the native
        /// player may call it; otherwise the garbage collector can free it while native code still
        /// holds the pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void DecodeCallback(IntPtr player, IntPtr frame, uint size);

        /// <summary>
        /// The same lifetime rule applies: keep this delegate referenced while the player may still
        /// report the end of its initialization.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void EndInitCallback(IntPtr player);

        /// <summary>
        /// Opens a live player of the vendor; SDK vendors get their data through InputData.
        /// </summary>
        [DllImport(NativePlayerDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern IntPtr GetLivePlayer(ushort vendorType, DecodeCallback decodeCallback,
            EndInitCallback endInitCallback, string rtspPath, uint openMode, IntPtr hwnd);

        /// <summary>
        /// The flags tcpEnabled and isHardwareRender, and the values probesize and analyzeduration,
        /// go across as plain 32-bit ints, exactly as the proxy's Open overload receives them.
        /// </summary>
        [DllImport(NativePlayerDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern IntPtr GetRtspPlayer(string rtspPath, int timeout, IntPtr hwnd, int tcpEnabled,
            int isHardwareRender, int probesize, int analyzeduration);

        [DllImport(NativePlayerDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern IntPtr GetFilePlayer(IntPtr hwnd, string path, long startTimeMilliseconds,
            int speedDecodeOnlyIframe, int isHardwareRender, int isShowFirstFrame);

        [DllImport(NativePlayerDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern void ReleasePlayer(IntPtr player);

        [DllImport(NativePlayerDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern void InitializationFileMode(IntPtr player);

        [DllImport(NativePlayerDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Play(IntPtr player);

        [DllImport(NativePlayerDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Pause(IntPtr player);

        [DllImport(NativePlayerDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Stop(IntPtr player);

        [DllImport(NativePlayerDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Refresh(IntPtr player);

        /// <summary>
        /// MarshalAs I1 makes the marshaler read a one-byte bool; without it a bool return would be
        /// read as a four-byte Win32 BOOL.
        /// </summary>
        [DllImport(NativePlayerDll, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool MoveToNextFrame(IntPtr player);

        [DllImport(NativePlayerDll, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool MoveToPreviousFrame(IntPtr player);

        [DllImport(NativePlayerDll, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool IncreasePlaybackSpeed(IntPtr player);

        [DllImport(NativePlayerDll, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool DecreasePlaybackSpeed(IntPtr player);

        [DllImport(NativePlayerDll, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool SetPlaybackSpeed(IntPtr player, double speed);

        /// <summary>
        /// Milliseconds from the start of the file; live players have no position.
        /// </summary>
        [DllImport(NativePlayerDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern long GetPlaybackPosition(IntPtr player);

        [DllImport(NativePlayerDll, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool SetPlaybackPosition(IntPtr player, long position);

        /// <summary>
        /// [In, Out] makes the marshaler copy the fields to native memory and back, so the values
        /// the library writes show up in the object that was passed.
        /// </summary>
        [DllImport(NativePlayerDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetStreamInfo(IntPtr player, [In, Out] StreamInfo streamInfo);

        [DllImport(NativePlayerDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetVolume(IntPtr player, byte volume);

        /// <summary>
        /// The argument needs the same one-byte marshaling as the return value.
        /// </summary>
        [DllImport(NativePlayerDll, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool SwitchSound(IntPtr player, [MarshalAs(UnmanagedType.I1)] bool isSoundEnabled);

        /// <summary>
        /// Both strings are marshaled as ANSI, so path characters outside the current code page
        /// cannot pass unchanged.
        /// </summary>
        [DllImport(NativePlayerDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void SaveSnapshoot(IntPtr player, string directoryPath, string fileName);

        [DllImport(NativePlayerDll, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool SetStretchMode(IntPtr player, [MarshalAs(UnmanagedType.I1)] bool isOriginalAspectRatio);

        [DllImport(NativePlayerDll, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool Zoom(IntPtr player, int x, int y, int width, int height);

        /// <summary>
        /// The array is pinned for the duration of the call and passed as a pointer; length tells
        /// the library how many bytes to read, so it must not exceed buffer.Length.
        /// </summary>
        [DllImport(NativePlayerDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern void InputData(IntPtr player, byte[] buffer, uint length);
    }
}
