/*
 * Window that hosts a WebBrowser and a BusyIndicator taken from resources and added to the content
 * grid on Loaded. Assigning a DataContext that is an IWebConfigVm, as
 * WebSettingsService.OpenDevice does, shows the window and navigates the hidden browser. After the
 * first load completes, the view model runs authorization once.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using GARVOLIX.Controls.Surveillance.Helpers;
using GARVOLIX.Controls.WindowBase;
using GARVOLIX.ViewModels.Configs.ConfigDevices.WebAutorization.Interfaces;
using GARVOLIX.ViewModels.Helpers;
using Grid = System.Windows.Controls.Grid;
using MessageBox = System.Windows.MessageBox;
using UserControl = System.Windows.Controls.UserControl;
using Xceed.Wpf.Toolkit;

namespace GARVOLIX.WebSettings
{
    /// <summary>
    /// Логика взаимодействия для WebSettingsWindow.xaml
    /// </summary>
    public partial class WebSettingsWindow
    {
        private IWebConfigVm _webConfigVm;
        private WebBrowser _webBrowser;

        /// <summary>
        /// Ties operating the window to the settings permission refreshed in App.Init.
        /// </summary>
        public override bool CanOperateWindow
        {
            get { return UserSecurityOperationsHelper.IsSettingsAvailable; }
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        public WebSettingsWindow()
        {
            InitializeComponent();

            Topmost = false;
        }

        /// <summary>
        /// Изменение контекста.
        /// </summary>
        /// <param name="sender">Объект, инициировавший событие.</param>
        /// <param name="e">Аргументы события.</param>
        private void WebSettingsWindow_OnDataContextChanged(object sender,
            DependencyPropertyChangedEventArgs e)
        {
            // Shows the window on every DataContext change, even when the new context is not an
            // IWebConfigVm.
            Show();
            Focus();

            _webConfigVm = DataContext as IWebConfigVm;

            // The browser exists only after OnLoaded, so a DataContext set before Loaded triggers
            // no navigation.
            if (_webBrowser != null && _webConfigVm != null)
            {
                _webConfigVm.SuppressScriptErrors(_webBrowser, true);

                _webBrowser.Visibility = Visibility.Hidden;
                _webBrowser.Navigate(new Uri(_webConfigVm.SourceUri.AbsoluteUri));
                // The handler removes itself, so Authorization runs once per navigation started
                // here.
                _webBrowser.LoadCompleted += WebBrowserOnLoadCompleted;
            }
        }

        private void WebBrowserOnLoadCompleted(object sender, NavigationEventArgs navigationEventArgs)
        {
            _webBrowser.LoadCompleted -= WebBrowserOnLoadCompleted;
            _webConfigVm.Authorization(_webBrowser);
        }

        /// <summary>
        /// Загрузка окна.
        /// </summary>
        /// <param name="sender">Объект, инициировавший событие.</param>
        /// <param name="e">Аргументы события.</param>
        private void WebSettingsWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            // ContentArea must be a Grid, or the cast throws.
            var grid = (Grid)MainControl.ContentArea;

            var busyIndicator = TryFindResource("BusyIndicator") as BusyIndicator;
            if (busyIndicator != null) grid.Children.Add(busyIndicator);

            // A missing or differently typed resource leaves _webBrowser null and disables
            // navigation.
            _webBrowser = TryFindResource("WebBrowser") as WebBrowser;
            if (_webBrowser != null) grid.Children.Add(_webBrowser);
        }
    }
}
