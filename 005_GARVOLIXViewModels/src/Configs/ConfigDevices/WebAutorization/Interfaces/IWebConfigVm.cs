using System;
using System.Windows.Controls;
using GARVOLIX.Client.Device;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices.WebAutorization.Interfaces
{
    /// <summary>
    /// Web page view model that can also hide script errors in the browser.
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
        Uri SourceUri { get; set; }

        /// <summary>
        /// Для дополнительной настройки браузера
        /// </summary>
        /// <param name="webBrowser"></param>
        void Authorization(WebBrowser webBrowser);

        /// <summary>
        /// Скрывает ошибки скриптов
        /// </summary>
        /// <param name="webBrowser">браузер</param>
        /// <param name="hide">скрывать или нет</param>
        void SuppressScriptErrors(WebBrowser webBrowser, bool hide);
    }
}
