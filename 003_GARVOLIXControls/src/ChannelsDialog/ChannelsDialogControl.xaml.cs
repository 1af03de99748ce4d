using System.Windows.Controls;

namespace GARVOLIX.Controls.ChannelsDialog
{
    /// <summary>
    /// Interaction logic for ChannelsDialogControl.xaml
    /// </summary>
    public partial class ChannelsDialogControl : UserControl
    {
        /// <summary>
        /// Shows the channel tree of the dialog's view model, with check boxes, and its apply and
        /// cancel buttons.
        /// </summary>
        public ChannelsDialogControl()
        {
            InitializeComponent();
        }
    }
}
