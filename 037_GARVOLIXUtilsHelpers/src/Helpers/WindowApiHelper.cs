/*
 * Thin wrappers over user32's CreateWindowEx and DestroyWindow. The public CreateWindowEx turns
 * the WS flags into the native uint style and the int lpParam into a pointer, then calls the
 * private import.
 */
using System;
using System.Runtime.InteropServices;
using GARVOLIX.Utils.Enums;

namespace GARVOLIX.Utils.Helpers
{
    /// <summary>
    /// Win32 window functions used to host native player windows.
    /// </summary>
    public static class WindowApiHelper
    {
        [DllImport("user32.dll", EntryPoint = "CreateWindowEx", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr CreateWindowExNative(int dwExStyle, string lpszClassName, string lpszWindowName,
            uint style, int x, int y, int width, int height, IntPtr hwndParent, IntPtr hMenu, IntPtr hInst, IntPtr lpParam);

        [DllImport("user32.dll", EntryPoint = "DestroyWindow", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool DestroyWindowNative(IntPtr hwnd);

        /// <summary>
        /// Creates a window; returns its handle, or IntPtr.Zero when Windows refuses.
        /// </summary>
        public static IntPtr CreateWindowEx(int dwExStyle, string lpszClassName, string lpszWindowName, WS style,
            int x, int y, int width, int height, IntPtr hwndParent, IntPtr hMenu, IntPtr hInst, int lpParam)
        {
            // SetLastError is on, so after an IntPtr.Zero result Marshal.GetLastWin32Error gives
            // the Windows error code.
            return CreateWindowExNative(dwExStyle, lpszClassName, lpszWindowName, (uint)style, x, y, width, height,
                hwndParent, hMenu, hInst, new IntPtr(lpParam));
        }

        public static bool DestroyWindow(IntPtr hwnd)
        {
            // Returns false when Windows cannot destroy the handle, with the error code kept as
            // for CreateWindowEx.
            return DestroyWindowNative(hwnd);
        }
    }
}
