using System.Windows.Controls;
using DevExpress.Xpf.Grid;

namespace GARVOLIX.Controls.Configs.ConfigAlarms.Common
{
    /// <summary>
    /// Interaction logic for TriggerGridView.xaml
    /// </summary>
    public partial class TriggerGridView
    {
        /// <summary>
        /// Конструктор
        /// Инициализирует компонетны <see cref="TriggerGridView"/> .
        /// </summary>
        public TriggerGridView()
        {
            // Loads the grid layout from the paired XAML. All columns and bindings are defined
            // there.
            InitializeComponent();
        }
    }
}
