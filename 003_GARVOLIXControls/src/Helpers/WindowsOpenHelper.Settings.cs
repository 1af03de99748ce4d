/*
 * Adds to WindowsOpenHelper the opening of the settings window. The window is created only when
 * none is open, and it is bound to the settings view model taken from the IoC container.
 */
using System.Linq;
using GARVOLIX.Controls.Configs;
using GARVOLIX.Controls.Surveillance.Helpers;
using GARVOLIX.Controls.Windows;
using GARVOLIX.ViewModels;
using GARVOLIX.ViewModels.AppMenuItems;

namespace GARVOLIX.Controls.Helpers
{
    public partial class WindowsOpenHelper
    {
        /// <summary>
        /// Opens the settings window once (later calls bring it forward) on the given tab.
        /// </summary>
        public void Activate(AppSettingTabs mainTab, int childIndexTab = 0)
        {
            var appSettingsViewModel = IoCServiceViewModels.Instance.Get<IAppSettingsViewModel>();
            var window = OpenedWindowsList.Instance.GetList<SettingsWindow>().FirstOrDefault();
            if (window == null)
            {
                // Dialogs are attached only when the window is created, so later calls that reuse
                // the window do not attach them again.
                SettingsDialogs.Attach(appSettingsViewModel);
                window = new SettingsWindow { DataContext = appSettingsViewModel };
                OpenNewWindow(window);
            }
            // The tab is chosen on the view model before the window is brought forward, for new
            // and existing windows alike.
            appSettingsViewModel.Activate(mainTab, childIndexTab);
            WindowInfo.ActivateWindow(window);
        }
    }
}
