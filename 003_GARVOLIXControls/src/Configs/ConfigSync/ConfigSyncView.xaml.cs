/*
 * Code-behind for a user control that only loads its XAML layout.
 */
using System.Windows.Controls;

namespace GARVOLIX.Controls.Configs.ConfigSync
{
    public partial class ConfigSyncView : UserControl
    {
        public ConfigSyncView()
        {
            InitializeComponent();
        }
    }
}
