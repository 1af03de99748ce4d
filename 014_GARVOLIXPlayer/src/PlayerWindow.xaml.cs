/*
 * Hosts the player window: the constructor subscribes it to EventProducer, and ConsumeEvent routes
 * PlayerFilterChannel and PlayerTabChanged events (raised by PlayerService.SetFilterChannels and
 * ActivateWindow) to ActivateMainWindow. ActivateMainWindow restores and activates the window,
 * then asks the MainWindowControl content to switch to the archive tab. Dispose, which runs on
 * close, releases the content control and the subscription.
 */
using System;
using System.Windows;
using GARVOLIX.Controls.Player.MainWindowControl;
using GARVOLIX.Controls.Surveillance.Helpers;
using GARVOLIX.Controls.WindowBase;
using GARVOLIX.MarshalObjects.Tasks.Events;
using GARVOLIX.Task.Core.Tasks.Events;
using GARVOLIX.TaskClient.Tasks.Events;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.Player;

namespace GARVOLIX.Player
{
    public partial class PlayerWindow : GarvolixWindow, IEventConsumer, IPlayerWindow, IDisposable
    {
        /// <summary>
        /// Kept so that Dispose can end the subscription made in the constructor; until then
        /// ConsumeEvent keeps receiving events.
        /// </summary>
        private readonly EventSubscription _eventProducer;

        public PlayerWindow()
        {
            InitializeComponent();

            _eventProducer = EventProducer.Instance.Subscribe(this);
        }

        public override bool CanOperateWindow
        {
            // The window can be operated only while the security helper reports archive access.
            get { return UserSecurityOperationsHelper.IsArchiveAvailable; }
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // The native handle exists from this point on, so removing the menu has to happen here
            // rather than in the constructor.
            WindowAPIHelper.DestroyMenu(this);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            Dispose();
        }

        public void ConsumeEvent(EventDataBase eventData)
        {
            eventData.Consume<PlayerFilterChannel>(ActivateMainWindow);
            eventData.Consume<PlayerTabChanged>(ActivateMainWindow);
        }

        /// <summary>  
        /// Обработка события изменения состава фильтра объектов. Переключаемся на вкладку "Архив".  
        /// </summary>  
        /// <param name="eventData">Данные события</param>  
        private void ActivateMainWindow(PlayerFilterChannel eventData)
        {
            ActivateMainWindow();
        }

        /// <summary>  
        /// Обработка события смены вкладки. Переключаемся на вкладку "Архив".  
        /// </summary>  
        /// <param name="eventData">Данные события</param>  
        private void ActivateMainWindow(PlayerTabChanged eventData)
        {
            // Example: an event carrying IndexTab 2 switches to the archive tab with child index
            // 2, while a filter event uses the default 0.
            ActivateMainWindow(eventData.IndexTab);
        }

        private void ActivateMainWindow(int childIndexTab = 0)
        {
            // A minimized window is set back to Normal before Activate so that it becomes visible;
            // otherwise Activate alone is enough.
            if (WindowState == WindowState.Minimized)
            {
                WindowState = WindowState.Normal;
                Activate();
            }
            else
            {
                Activate();
            }

            // The as-cast skips tab switching when the content is not a MainWindowControl; the
            // callback writes the chosen header into the footer.
            var controlArea = CommonControl.ContentArea as MainWindowControl;
            if (controlArea != null)
                controlArea.SwitchToArchiveTab(header => { CommonControl.FooterText = header; }, childIndexTab);
        }

        public void Dispose()
        {
            var controlArea = CommonControl.ContentArea as MainWindowControl;
            if (controlArea != null)
                controlArea.Dispose();
            _eventProducer.Dispose();
        }

        private void MainWindow_OnActivated(object sender, EventArgs e)
        {
            Application.Current.MainWindow.Show();
        }

        private void MainWindow_OnClose(object sender, EventArgs e)
        {
            ((MainWindowControl) CommonControl.ContentArea).Dispose();
        }
    }
}
