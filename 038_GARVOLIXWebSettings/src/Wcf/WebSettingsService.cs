using System.ServiceModel;
using System.Windows;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.TaskClient.Core.Wcf;
using GARVOLIX.TaskClient.WcfWebSettings;
using GARVOLIX.ViewModels.Configs.ConfigDevices.WebAutorization;
using GARVOLIX.Controls.Surveillance.Helpers;

namespace GARVOLIX.WebSettings.Wcf
{
    /// <summary>
    /// Сервис настроек.
    /// </summary>
    public class WebSettingsService : IWebSettingsFacade, ISeparateProcessFacade
    {
        /// <summary>
        /// Настроить устройство.
        /// </summary>
        /// <param name="device">Устройство для настройки.</param>
        public void OpenDevice(MarshalDevice device)
        {
            // Setting DataContext raises the window's DataContextChanged, which shows the window
            // and starts navigation and login. WCF may call this off the UI thread.
            Application.Current.MainWindow.DataContext = new WebConfigVm(device);
            
            Application.Current.MainWindow.Show();
        }
        
        /// <summary>
        /// Опрос состояния.
        /// </summary>
        /// <returns>значение True - запущен, значение False - не запущен.</returns>
        public bool Ping()
        {
            // Any successful call means the process and its host are running; a failure shows up
            // as a communication error.
            return true;
        }

        /// <summary>
        /// Активировать окно.
        /// </summary>
        /// <param name="childIndexTab">Номер вкладки.</param>
        /// <returns>Успех.</returns>
        public bool ActivateWindow(int childIndexTab = 0)
        {
            // The cast throws if MainWindow is not a GarvolixWindowBase; childIndexTab is not used.
            var window = (GARVOLIX.Controls.WindowBase.GarvolixWindowBase)Application.Current.MainWindow;
            var activate = window.Activate();
            WindowAPIHelper.BringWindowToFront(window.Handle);
            return activate;
        }
    }
}
