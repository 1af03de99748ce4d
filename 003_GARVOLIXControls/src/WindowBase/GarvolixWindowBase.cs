using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using GARVOLIX.Controls.WindowStructureControls;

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
        /// Raised on this window when another GARVOLIX window of the process is activated after
        /// it (the args name the newly focused one).
        /// </summary>
        public event EventHandler<OnWindowLostFocusEventArgs> OnWindowLostFocus;

        private static GarvolixWindowBase _lastActivatedWindow;

        private Grid _chrome;
        private ContentPresenter _contentHost;

        /// <summary>
        /// The title bar Create put on top of the window (null for windows with the system frame).
        /// </summary>
        protected UIElement TitleBar { get; private set; }

        /// <summary>
        /// The footer of the window's structure control (null when the content has none).
        /// </summary>
        protected UIElement FooterBar
        {
            get
            {
                var baseControl = (_contentHost != null ? _contentHost.Content : Content) as BaseControl;
                return baseControl != null ? baseControl.Footer : null;
            }
        }

        private IGarvolixTitleBar _titleBarControl;

        /// <summary>
        /// Activates the window; windows that must do more on activation (bring a modal window
        /// back on top) override it.
        /// </summary>
        public new virtual bool Activate()
        {
            return base.Activate();
        }

        /// <summary>
        /// Enables or disables the title bar's buttons by the user's rights; canAlwaysEnabled
        /// keeps the close button on.
        /// </summary>
        protected void EnableWindowElements(bool enabled, bool canAlwaysEnabled = false)
        {
            if (_titleBarControl != null)
            {
                _titleBarControl.EnableButtons(enabled, canAlwaysEnabled);
            }
        }

        /// <summary>
        /// Replaces the system frame by the GARVOLIX title bar (its buttons minimize, maximize,
        /// restore and close this window) and, when given, the resize grips. The content the
        /// window gets afterwards (from its XAML) goes below the title bar.
        /// </summary>
        protected void Create(IGarvolixTitleBar titleBar, IGarvolixWindowResize windowResize)
        {
            WindowStyle = WindowStyle.None;
            if (windowResize == null)
            {
                ResizeMode = ResizeMode.NoResize;
            }

            _titleBarControl = titleBar;
            TitleBar = titleBar.Create();
            titleBar.OnMinimize += (s, e) => WindowState = WindowState.Minimized;
            titleBar.OnMaximize += (s, e) => WindowState = WindowState.Maximized;
            titleBar.OnRestore += (s, e) => WindowState = WindowState.Normal;
            titleBar.OnClose += (s, e) => Close();

            _chrome = new Grid();
            _chrome.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            _chrome.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            Grid.SetRow(TitleBar, 0);
            _chrome.Children.Add(TitleBar);
            _contentHost = new ContentPresenter { Content = Content };
            Grid.SetRow(_contentHost, 1);
            _chrome.Children.Add(_contentHost);
            if (windowResize != null)
            {
                foreach (var grip in windowResize.Create())
                {
                    Grid.SetRowSpan(grip, 2);
                    _chrome.Children.Add(grip);
                }
            }
            Content = _chrome;
        }

        /// <summary>
        /// Once Create has built the frame, content set later goes inside it.
        /// </summary>
        protected override void OnContentChanged(object oldContent, object newContent)
        {
            if (_chrome != null && newContent != _chrome)
            {
                _contentHost.Content = newContent;
                Content = _chrome;
                return;
            }
            base.OnContentChanged(oldContent, newContent);
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            var previous = _lastActivatedWindow;
            _lastActivatedWindow = this;
            if (previous != null && previous != this)
            {
                var handler = previous.OnWindowLostFocus;
                if (handler != null)
                {
                    handler(previous, new OnWindowLostFocusEventArgs(this));
                }
            }
        }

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
    /// Main window of a process that shows its work in other windows (the player): never seen,
    /// not in the task bar, takes no activation when shown.
    /// </summary>
    public class GarvolixWindowHidden : GarvolixWindowBase
    {
        public GarvolixWindowHidden()
        {
            WindowStyle = WindowStyle.None;
            ShowInTaskbar = false;
            ShowActivated = false;
            ResizeMode = ResizeMode.NoResize;
            Width = 0;
            Height = 0;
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
