using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using GARVOLIX.Utils;

namespace GARVOLIX.Controls.Surveillance.Helpers
{
    /// <summary>
    /// The operator's opened windows, numbered from 1 in the order they were opened (a closed
    /// window's number goes to the next one opened). The main window lists them, the player and the
    /// web settings get them through the operator facade. Also keeps the modal window that is open,
    /// so that it can be put back on top of newly opened windows.
    /// </summary>
    public partial class OpenedWindowsList
    {
        public static readonly OpenedWindowsList Instance = new OpenedWindowsList();

        private readonly ObservableCollection<WindowInfo> _openedWindows = new ObservableCollection<WindowInfo>();

        private readonly List<Window> _modalWindows = new List<Window>();

        /// <summary>
        /// Raised whenever an entry is added or removed.
        /// </summary>
        public event EventHandler OnChangedState;

        protected OpenedWindowsList()
        {
        }

        public ObservableCollection<WindowInfo> OpenedWindows
        {
            get { return _openedWindows; }
        }

        /// <summary>
        /// Adds the window once; a window already listed keeps its number.
        /// </summary>
        public void Add(Window window)
        {
            if (window == null)
            {
                return;
            }
            DispatcherHelper.CheckInvokeOnUI(() =>
            {
                if (Get(window) != null)
                {
                    return;
                }
                AddInfo(new WindowInfo(window, NextNumber()));
            });
        }

        /// <summary>
        /// Lists the archive player's window (another process) once.
        /// </summary>
        public void AddPlayerWindow()
        {
            DispatcherHelper.CheckInvokeOnUI(() =>
            {
                if (_openedWindows.OfType<WindowPlayerInfo>().Any())
                {
                    return;
                }
                AddInfo(new WindowPlayerInfo(NextNumber()));
            });
        }

        public void Remove(Window window)
        {
            DispatcherHelper.CheckInvokeOnUI(() =>
            {
                var info = Get(window);
                if (info != null)
                {
                    RemoveInfo(info);
                }
            });
        }

        /// <summary>
        /// Removes the entries of windows of another process, known only by their title.
        /// </summary>
        public void RemoveByTitle(string title)
        {
            DispatcherHelper.CheckInvokeOnUI(() =>
            {
                foreach (var info in _openedWindows.Where(w => w.Title == title).ToList())
                {
                    RemoveInfo(info);
                }
            });
        }

        public WindowInfo Get(Window window)
        {
            return window == null ? null : _openedWindows.FirstOrDefault(w => w.Window == window);
        }

        public WindowInfo Get(int number)
        {
            return _openedWindows.FirstOrDefault(w => w.Number == number);
        }

        public int Count()
        {
            return _openedWindows.Count;
        }

        /// <summary>
        /// The listed windows of the given type, in list order.
        /// </summary>
        public List<T> GetList<T>() where T : Window
        {
            return _openedWindows.Select(w => w.Window).OfType<T>().ToList();
        }

        public void AddModalWindow(Window window)
        {
            if (!_modalWindows.Contains(window))
            {
                _modalWindows.Add(window);
            }
        }

        public void ClearModalWindow(Window window)
        {
            _modalWindows.Remove(window);
        }

        /// <summary>
        /// Brings the last opened modal window back on top (after another window was opened or
        /// activated over it).
        /// </summary>
        public void ShowModalWindow()
        {
            var window = _modalWindows.LastOrDefault();
            if (window != null)
            {
                window.Activate();
            }
        }

        /// <summary>
        /// The window that holds the control (null while the control is in no window).
        /// </summary>
        public static Window FindWindowByControl(DependencyObject control)
        {
            return control == null ? null : Window.GetWindow(control);
        }

        /// <summary>
        /// The WPF window whose WindowsFormsHost holds the WinForms control: the top-level native
        /// window above the control's handle (null while the control has no handle or is in no
        /// WPF window).
        /// </summary>
        public static Window FindWindowByControl(System.Windows.Forms.Control control)
        {
            if (control == null || !control.IsHandleCreated)
            {
                return null;
            }
            var root = GetAncestor(control.Handle, GA_ROOT);
            var source = root == IntPtr.Zero ? null : System.Windows.Interop.HwndSource.FromHwnd(root);
            return source == null ? null : source.RootVisual as Window;
        }

        private const uint GA_ROOT = 2;

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern IntPtr GetAncestor(IntPtr hwnd, uint gaFlags);

        private void AddInfo(WindowInfo info)
        {
            _openedWindows.Add(info);
            RaiseChangedState();
        }

        private void RemoveInfo(WindowInfo info)
        {
            _openedWindows.Remove(info);
            RaiseChangedState();
        }

        /// <summary>
        /// The smallest number from 1 that no listed window holds.
        /// </summary>
        private int NextNumber()
        {
            var number = 1;
            while (_openedWindows.Any(w => w.Number == number))
            {
                number++;
            }
            return number;
        }

        private void RaiseChangedState()
        {
            var handler = OnChangedState;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
