using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Interop;

namespace GARVOLIX.Controls.WindowBase
{
    /// <summary>
    /// Base of the operator's windows: the native handle (for the window API helpers), whether the
    /// current user may operate the window, whether it is modal, and the OnClose event raised once
    /// the window has closed.
    /// </summary>
    public class GarvolixWindowBase : Window
    {
        /// <summary>
        /// Whether the current user may operate the window (windows override it with the user's
        /// rights); the opened windows list and the player's menu read it.
        /// </summary>
        public virtual bool CanOperateWindow
        {
            get { return true; }
        }

        /// <summary>
        /// Modal windows stay on top of the window that opened them.
        /// </summary>
        public virtual bool IsModal
        {
            get { return false; }
        }

        /// <summary>
        /// Native handle; IntPtr.Zero until the window has been shown.
        /// </summary>
        public IntPtr Handle
        {
            get { return this.GetWindowHandle(); }
        }

        /// <summary>
        /// Raised after the window has closed.
        /// </summary>
        public event EventHandler OnClose;

        /// <summary>
        /// True while the window is shown through ShowDialog (the thread runs a modal loop).
        /// </summary>
        protected bool IsDialog()
        {
            return ComponentDispatcher.IsThreadModal && IsVisible;
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            var handler = OnClose;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Resizable window with minimize, maximize and close buttons.
    /// </summary>
    public class GarvolixWindow : GarvolixWindowBase
    {
        public GarvolixWindow()
        {
            ResizeMode = ResizeMode.CanResize;
        }
    }

    /// <summary>
    /// Modal window: kept on top, not in the task bar.
    /// </summary>
    public class GarvolixModalWindow : GarvolixWindowBase
    {
        public override bool IsModal
        {
            get { return true; }
        }

        public GarvolixModalWindow()
        {
            ShowInTaskbar = false;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }
    }

    /// <summary>
    /// Window of fixed size with only a close button.
    /// </summary>
    public class GarvolixWindowUnresizeOnlyClose : GarvolixWindowBase
    {
        public GarvolixWindowUnresizeOnlyClose()
        {
            ResizeMode = ResizeMode.NoResize;
            WindowStyle = WindowStyle.ToolWindow;
            ShowInTaskbar = false;
        }
    }
}
