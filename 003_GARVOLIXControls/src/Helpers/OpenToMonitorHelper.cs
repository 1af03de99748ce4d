using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using GARVOLIX.Client.SystemMaintenance;

namespace GARVOLIX.Controls.Helpers
{
    /// <summary>
    /// Places the operator's windows on the monitors. Saved window properties hold a 1-based
    /// monitor number and a position relative to that monitor's working area
    /// (WindowPropertiesExtensions.UpdateWindowPropertiesBounds); opening turns them back into
    /// screen coordinates.
    /// </summary>
    public static class OpenToMonitorHelper
    {
        /// <summary>
        /// The monitors in the system's order; monitor number n is Screens[n - 1].
        /// </summary>
        public static List<Screen> Screens
        {
            get { return Screen.AllScreens.ToList(); }
        }

        /// <summary>
        /// Moves the window (and its properties, to screen coordinates) onto the saved monitor.
        /// A window of a configured layout whose monitor is missing is not opened (false); other
        /// windows then go to the primary monitor, as do windows saved without a monitor.
        /// </summary>
        public static bool OpenToMonitor(Window window, clWindowProperties windowProperties, bool isOpenAsConfiguration)
        {
            if (windowProperties == null)
            {
                return true;
            }
            var screens = Screens;
            var number = windowProperties.MonitorNumber;
            Screen screen;
            if (number >= 1 && number <= screens.Count)
            {
                screen = screens[number - 1];
            }
            else if (isOpenAsConfiguration && number != 0)
            {
                return false;
            }
            else
            {
                screen = Screen.PrimaryScreen;
            }

            var workingArea = screen.WorkingArea;
            windowProperties.Left += workingArea.Left;
            windowProperties.Top += workingArea.Top;
            windowProperties.MonitorNumber = screens.IndexOf(screen) + 1;
            window.WindowStartupLocation = WindowStartupLocation.Manual;
            window.Left = windowProperties.Left;
            window.Top = windowProperties.Top;
            return true;
        }

        /// <summary>
        /// Brings a window that lies outside the monitor (the numbered one, or the first one when
        /// toFirstScreen or when there is no such monitor) back into its working area.
        /// </summary>
        public static void UpdateWindowPosition(Window window, int screenNumber, bool toFirstScreen)
        {
            var screens = Screens;
            var screen = !toFirstScreen && screenNumber >= 1 && screenNumber <= screens.Count
                ? screens[screenNumber - 1]
                : screens[0];
            var area = screen.WorkingArea;

            var inside = window.Left >= area.Left && window.Top >= area.Top &&
                         window.Left + window.Width <= area.Right && window.Top + window.Height <= area.Bottom;
            if (inside)
            {
                return;
            }
            var state = window.WindowState;
            window.WindowState = WindowState.Normal;
            if (window.Width > area.Width)
            {
                window.Width = area.Width;
            }
            if (window.Height > area.Height)
            {
                window.Height = area.Height;
            }
            window.Left = area.Left;
            window.Top = area.Top;
            window.WindowState = state;
        }
    }
}
