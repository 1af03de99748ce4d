/*
 * Code-behind for a user control that only loads its XAML-defined layout.
 */
using System.Windows.Controls;

namespace GARVOLIX.Controls.Configs.ConfigPerimeters
{
    public partial class ManualAddDeviceControl : UserControl
    {
        public ManualAddDeviceControl()
        {
            InitializeComponent();
        }
    }
}
