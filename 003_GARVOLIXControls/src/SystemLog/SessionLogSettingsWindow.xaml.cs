/*
 * Session log settings dialog. Apart from loading its XAML, it only closes itself from the button
 * handler and leaves settings state to the DataContext the caller assigns.
 */
using System.Windows;
using GARVOLIX.Controls.WindowBase;


namespace GARVOLIX.Controls.SystemLog
{
    public partial class SessionLogSettingsWindow : GarvolixWindowUnresizeOnlyClose
    {
        public SessionLogSettingsWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Обрабатывает нажатие на кнопку Закрыть
        /// </summary>
        private void Apply_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
