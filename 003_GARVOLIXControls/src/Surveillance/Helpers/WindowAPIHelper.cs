using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace GARVOLIX.Controls.Surveillance.Helpers
{
    /// <summary>
    /// user32 calls for windows of this process and of the other GARVOLIX processes (player, web
    /// settings): found by title, shown, minimized, hidden and brought to the front.
    /// </summary>
    public static class WindowAPIHelper
    {
        public const int SW_HIDE = 0;
        public const int SW_SHOWNORMAL = 1;
        public const int SW_MINIMIZE = 6;
        public const int SW_RESTORE = 9;

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern int FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", EntryPoint = "FindWindow", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindWindowNative(string lpClassName, string lpWindowName);

        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        public static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern bool BringWindowToTop(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll", EntryPoint = "DestroyMenu")]
        private static extern bool DestroyMenuNative(IntPtr hMenu);

        /// <summary>
        /// Handle of the top-level window with the given title (and class, when not null);
        /// IntPtr.Zero when there is none.
        /// </summary>
        public static IntPtr FindWindowHandler(string windowName, string className)
        {
            return FindWindowNative(className, windowName);
        }

        /// <summary>
        /// Puts the window on top of the others and gives it the input focus.
        /// </summary>
        public static void BringWindowToFront(IntPtr hWnd)
        {
            if (hWnd == IntPtr.Zero)
            {
                return;
            }
            BringWindowToTop(hWnd);
            SetForegroundWindow(hWnd);
        }

        /// <summary>
        /// Removes the window's system menu (the menu behind the title-bar icon and Alt+Space).
        /// </summary>
        public static void DestroyMenu(Window window)
        {
            var hWnd = new WindowInteropHelper(window).Handle;
            if (hWnd == IntPtr.Zero)
            {
                return;
            }
            var hMenu = GetSystemMenu(hWnd, false);
            if (hMenu != IntPtr.Zero)
            {
                DestroyMenuNative(hMenu);
            }
        }
    }
}
