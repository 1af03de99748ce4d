/*
 * Settings window whose close removes it from the list of open windows.
 */
using GARVOLIX.Controls.Surveillance.Helpers;
using GARVOLIX.Controls.WindowBase;
using GARVOLIX.ViewModels.Helpers;
using System;

namespace GARVOLIX.Controls.Windows
{
    /// <summary>
    /// Логика взаимодействия для SettingsWindow.xaml
    /// </summary>
    public partial class SettingsWindow : GarvolixWindow
    {
        public override bool CanOperateWindow
        {
            get
            {
                // Whether the window can be operated follows the user's settings right.
                return UserSecurityOperationsHelper.IsSettingsAvailable;
}
        }

        public SettingsWindow()
        {
            InitializeComponent();
        }

        private void SettingsWindow_OnClose(object sender, EventArgs e)
        {
            OpenedWindowsList.Instance.Remove(this);
        }
    }
}
