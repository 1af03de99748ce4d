using System.Windows.Controls;
using GARVOLIX.Controls.StylElements;

namespace GARVOLIX.Controls.Configs.ConfigSync
{
    public partial class ConfigSyncView : UserControl
    {
        /// <summary>
        /// Only loads the XAML content; there is no code-behind logic.
        /// </summary>
        public ConfigSyncView()
        {
            InitializeComponent();
        }
    }
}
