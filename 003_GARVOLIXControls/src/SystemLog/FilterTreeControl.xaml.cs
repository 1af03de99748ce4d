/*
 * Code-behind for the system log filter tree control; it only loads its XAML.
 */
using System.Windows.Controls;

namespace GARVOLIX.Controls.SystemLog
{
    public partial class FilterTreeControl : UserControl
    {
        public FilterTreeControl()
        {
            InitializeComponent();
        }
    }
}
