/*
 * Main player window: on construction it subscribes itself to the shared event producer, merges
 * the theme resource dictionary into the application resources and sets the theme name from the
 * application settings. When a PlayerFilterChannel event arrives, it brings itself to the front,
 * and Dispose ends the subscription.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GARVOLIX.Controls.Surveillance.Helpers;
using GARVOLIX.MarshalObjects.Tasks.Events;
using GARVOLIX.Task.Core.Tasks.Events;
using GARVOLIX.TaskClient.Tasks.Events;
using GARVOLIX.ViewModels;
using EventProducer = GARVOLIX.Task.Core.Tasks.Events.EventProducer;

namespace GARVOLIX.Player
{
    public partial class MainWindow : IEventConsumer, IDisposable
    {
        private readonly EventSubscription _eventProducer;

        public MainWindow()
        {
            InitializeComponent();
            // The subscription is kept in a field so that Dispose can end it.
            _eventProducer = EventProducer.Instance.Subscribe(this);

            var dict = new ResourceDictionary();
            dict.Source = new Uri("pack://application:,,,/GARVOLIX.Theme;component/Themes/Generic.xaml", System.UriKind.RelativeOrAbsolute);
            System.Windows.Application.Current.Resources.MergedDictionaries.Add(dict);
            DevExpress.Xpf.Core.ThemeManager.ApplicationThemeName = ApplicationSettings.Instance.ApplicationThemeName;
        }

        /// <summary>
        /// This runs once the native window handle exists, so the helper call comes after
        /// base.OnSourceInitialized.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            WindowAPIHelper.DestroyMenu(this);
        }

        public void ConsumeEvent(EventDataBase eventData)
        {
            eventData.Consume<PlayerFilterChannel>(ActivateMainWindow, true);
        }

        private void ActivateMainWindow(PlayerFilterChannel eventData)
        {
            // A minimized window is set back to Normal before Activate, so that it shows on
            // screen.
            if (WindowState == WindowState.Minimized)
            {
                WindowState = WindowState.Normal;
                Activate();
            }
            else
            {
                Activate();
            }
        }

        public void Dispose()
        {
            _eventProducer.Dispose();
        }

        private void MainWindow_OnActivated(object sender, EventArgs e)
        {
            Application.Current.MainWindow.Show();
        }

        private void MainWindow_OnClose(object sender, EventArgs e)
        {
            MainWindowControl.Dispose();
        }
    }
}
