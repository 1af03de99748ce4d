/*
 * Hosts a native child window inside WPF. When WPF calls BuildWindowCore, it asks
 * WindowApiHelper.CreateWindowEx for a visible "static" child of the given parent. The child sits
 * at (0,0), is sized from the constructor, is tagged with HOST_ID, and its handle is exposed
 * through WinHandle. DestroyWindowCore passes the handle WPF hands back to
 * WindowApiHelper.DestroyWindow.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using System.Windows.Interop;
using GARVOLIX.Utils.Enums;
using GARVOLIX.Utils.Helpers;

namespace GARVOLIX.MediaSource
{
    public class HwndHostImpl : HwndHost
    {
        internal const int HOST_ID = 0x00000002;
        internal const int WS_EX_NOACTIVATE = 0x08000000;
        private IntPtr _hwndControl;
        private IntPtr _hwndHost;
        private int hostHeight;
        private int hostWidth;

        /// <summary>
        /// Height comes first, and fractions are truncated, so 99.7 becomes 99.
        /// </summary>
        public HwndHostImpl(double height,double width)
        {
            hostHeight = (int) height;
            hostWidth = (int) width;
        }

        public HwndHostImpl() : this(100,100)
        {

        }

        /// <summary>
        /// Stays IntPtr.Zero until BuildWindowCore has run.
        /// </summary>
        public IntPtr WinHandle { get { return _hwndHost; } }

        protected override HandleRef BuildWindowCore(HandleRef hwndParent)
        {
            _hwndControl = IntPtr.Zero;
            _hwndHost = IntPtr.Zero;

                _hwndHost = WindowApiHelper.CreateWindowEx(0,
                                                 "static", "",
                                                 WS.CHILD | WS.VISIBLE,
                                                 0,0,
                                                 hostWidth, hostHeight,
                                                 hwndParent.Handle,
                                                 (IntPtr)HOST_ID,
                                                 IntPtr.Zero,
                                                 0);

            // The HandleRef keeps this host reachable while native code uses the handle.
            return new HandleRef(this, _hwndHost);
        }

        protected override void DestroyWindowCore(HandleRef hwnd)
        {
            WindowApiHelper.DestroyWindow(hwnd.Handle);
        }
    }
}
