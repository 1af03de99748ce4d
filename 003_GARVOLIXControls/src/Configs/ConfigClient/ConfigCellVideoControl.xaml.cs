using System.Windows;
using System.Windows.Controls;

namespace GARVOLIX.Controls.Configs.ConfigClient
{
    /// <summary>
    /// Логика взаимодействия для ConfigCellVideoControl.xaml
    /// </summary>
    public partial class ConfigCellVideoControl
    {

        #region Конструкторы

        /// <summary>
        /// Представление для редактирования параметров отображения камер на плиточной схеме в окне видео
        /// </summary>
        public ConfigCellVideoControl()
        {
            // Loads the layout from the paired XAML. Camera cell display settings are handled in
            // XAML bindings only.
            InitializeComponent();
        }

        
        #endregion

    }
}
