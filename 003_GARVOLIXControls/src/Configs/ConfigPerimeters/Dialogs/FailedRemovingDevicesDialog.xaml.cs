/*
 * Code-behind for a dialog that only loads its XAML content and holds no logic.
 */
using GARVOLIX.Controls.WindowBase;

namespace GARVOLIX.Controls.Configs.ConfigPerimeters.Dialogs
{
    public partial class FailedRemovingDevicesDialog : GarvolixWindowDialogContentBase
    {
        public FailedRemovingDevicesDialog()
        {
            InitializeComponent();
        }
    }
}
