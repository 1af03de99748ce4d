using System;
using System.Runtime.InteropServices;

namespace GARVOLIX.PluginCore.DeviceRecords.Helpers
{
    /// <summary>
    /// Window calls of user32 for the record playback of the SDKs, which want a window handle to
    /// play into even when the frames are taken from a callback.
    /// </summary>
    public static class WindowApiHelper
    {
        /// <summary>
        /// Creates a window of the given class; returns IntPtr.Zero on failure.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "CreateWindowEx", CharSet = CharSet.Unicode)]
        public static extern IntPtr CreateWindowEx(int dwExStyle,
                                                   string lpszClassName,
                                                   string lpszWindowName,
                                                   int style,
                                                   int x, int y,
                                                   int width, int height,
                                                   IntPtr hwndParent,
                                                   IntPtr hMenu,
                                                   IntPtr hInst,
                                                   [MarshalAs(UnmanagedType.AsAny)] object pvParam);
    }
}
