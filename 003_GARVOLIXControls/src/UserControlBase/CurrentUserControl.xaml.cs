/*
 * A plain user control whose code-behind only loads its XAML.
 */
using System.Timers;
using System.Windows.Controls;
using GARVOLIX.TaskClient.Core;

namespace GARVOLIX.Controls.UserControlBase
{
    /// <summary>
    /// Логика взаимодействия для CurrentUserControl.xaml
    /// </summary>
    public partial class CurrentUserControl : UserControl
    {
        public CurrentUserControl()
        {
            InitializeComponent();
        }
    }
}
