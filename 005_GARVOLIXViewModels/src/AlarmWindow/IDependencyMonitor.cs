/*
 * Holds a Windows Forms screen and returns a monitor number.
 */
using System.Windows.Forms;

namespace GARVOLIX.ViewModels.AlarmWindow
{
    public interface IDependencyMonitor
    {
        Screen Screen { get; set; }

        int GetMonitorNumber();
    }
}
