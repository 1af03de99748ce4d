/*
 * Fits saved window properties to a screen. It converts the saved position into coordinates
 * relative to that screen's working area and records a 1-based monitor number.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using GARVOLIX.Client.SystemMaintenance;
using GARVOLIX.Utils;

namespace GARVOLIX.Controls.Helpers
{
    static partial class WindowPropertiesExtensions
    {
        /// <summary>
        /// Treats the window as on the screen if its top-left corner, or the point 8 pixels right
        /// and down from that corner, lies inside the working area.
        /// </summary>
        static bool ContainsInScreen(this clWindowProperties windowProperties, Screen screen)
        {
            return (screen.WorkingArea.Contains((int)windowProperties.Left, (int)windowProperties.Top) ||
                    screen.WorkingArea.Contains((int)windowProperties.Left + 8, (int)windowProperties.Top + 8));
        }


        /// <summary>
        /// Returns without changes when the properties are null or FindScreen returns no screen.
        /// </summary>
        public static void UpdateWindowPropertiesBounds(this clWindowProperties windowProperties)
        {
            if (windowProperties == null)
                return;

            var screen = FindScreen(windowProperties);
            if (screen == null)
                return;

            // Example: with a working area starting at Left 1920 and a window at Left 2000, Left
            // becomes 80.
            var workingArea = screen.WorkingArea;
            windowProperties.Left -= workingArea.Left;
            windowProperties.Top -= workingArea.Top;

            // set monitor number
            var index = OpenToMonitorHelper.Screens.IndexOf(screen);
            // Index 0 in the screen list becomes monitor number 1.
            windowProperties.MonitorNumber = index + 1;
        }
    }
}
