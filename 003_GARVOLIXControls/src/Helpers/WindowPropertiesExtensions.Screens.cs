using System.Linq;
using System.Windows.Forms;
using GARVOLIX.Client.SystemMaintenance;

namespace GARVOLIX.Controls.Helpers
{
    static partial class WindowPropertiesExtensions
    {
        /// <summary>
        /// The first monitor whose working area holds the window's top-left corner (null when
        /// none does).
        /// </summary>
        static Screen FindScreen(clWindowProperties windowProperties)
        {
            return OpenToMonitorHelper.Screens.FirstOrDefault(screen => windowProperties.ContainsInScreen(screen));
        }
    }
}
