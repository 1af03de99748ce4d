using System.Windows.Controls;
using System.Windows;
using GARVOLIX.Controls.Resources;

namespace GARVOLIX.Controls.Configs.ConfigClient
{
    /// <summary>
    /// Логика взаимодействия для AutoLoginControl.xaml
    /// </summary>
    public partial class ConfigAutoLoginControl
    {
        #region Конструкторы

        /// <summary>
        /// Представление для редактирования параметров автаризации на севере и на качества видеопотока.
        /// </summary>
        public ConfigAutoLoginControl()
        {
            // Loads the layout from the paired XAML. Login and video stream quality settings have
            // no code-behind logic; they are handled by XAML bindings.
            InitializeComponent();
        }

        #endregion
    }
    
}
