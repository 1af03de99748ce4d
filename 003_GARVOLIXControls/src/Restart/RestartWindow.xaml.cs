/*
 * A restart window with fixed size and only a close button; when it closes, it notifies its view
 * model.
 */
using System;
using System.Windows;
using GARVOLIX.Controls.WindowBase;
using GARVOLIX.ViewModels.Restart;

namespace GARVOLIX.Controls.Restart
{
    /// <summary>
    /// Логика взаимодействия для RestartWindow.xaml
    /// </summary>
    public partial class RestartWindow : GarvolixWindowUnresizeOnlyClose
    {
        public RestartWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Closing runs the view model's CloseCommand. DataContext must implement IRestartWindowVm
        /// by then, or the cast or member access throws.
        /// </summary>
        private void RestartWindow_OnClosed(object sender, EventArgs e)
        {
            ((IRestartWindowVm) DataContext).CloseCommand.Execute(null);
        }
    }
}
