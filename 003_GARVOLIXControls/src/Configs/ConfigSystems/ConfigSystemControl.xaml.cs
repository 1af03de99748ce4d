/*
 * Code-behind for a user control that only loads its XAML layout.
 */
using System.Windows.Controls;

namespace GARVOLIX.Controls.Configs.ConfigSystems
{
    public partial class ConfigSystemControl : UserControl
    {
        public ConfigSystemControl()
        {
            InitializeComponent();
        }
    }
}
