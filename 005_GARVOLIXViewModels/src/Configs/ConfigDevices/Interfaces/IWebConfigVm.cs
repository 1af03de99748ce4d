using System.Windows.Controls;
using GARVOLIX.Client.Device;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices.Interfaces
{
    /// <summary>
    /// Opens a device web page in the embedded browser.
    /// </summary>
    public interface IWebConfigVm
    {
        /// <summary>
        /// Устройство
        /// </summary>
        clDevice Device { get; }

        /// <summary>
        /// Адрес для открытия в браузере
        /// </summary>
        System.Uri SourceUri { get; set; }

        /// <summary>
        /// Авторизация на устройстве
        /// </summary>
        /// <param name="webBrowser">Браузер устройства</param>
        void Authorization(WebBrowser webBrowser);
    }
}
