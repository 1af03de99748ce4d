using System.Windows.Controls;

namespace GARVOLIX.Controls.ChannelsDialog
{
    /// <summary>
    /// Interaction logic for ChannelsDialogControl.xaml
    /// </summary>
    public partial class ChannelsDialogControl : UserControl
    {
        /// <summary>
        /// The XAML declares no content, so this control shows nothing of its own.
        /// </summary>
        public ChannelsDialogControl()
        {
            InitializeComponent();
        }
    }
}
