using System.Windows.Forms;
using GARVOLIX.Controls.Helpers;
using GARVOLIX.ViewModels.AlarmWindow;

namespace GARVOLIX.Controls.Alarms
{
    /// <summary>
    /// The monitor the user works on: the application menu sets the screen of its window each time
    /// it gets the focus, and the alarm menu opens the alarm window on that monitor's number.
    /// </summary>
    public class DependencyMonitor : IDependencyMonitor
    {
        public Screen Screen { get; set; }

        /// <summary>
        /// 1-based number of the screen among the monitors; the primary monitor's number while no
        /// screen has been set.
        /// </summary>
        public int GetMonitorNumber()
        {
            var screens = OpenToMonitorHelper.Screens;
            return screens.IndexOf(Screen ?? Screen.PrimaryScreen) + 1;
        }
    }
}
