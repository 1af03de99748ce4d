/*
 * Hosts a MonitoringControl placed in the common control's content area and shares its data
 * context with the window. On close the window leaves the open-windows list and disposes the
 * control; the export-tab request is forwarded to the control.
 */
using GARVOLIX.Controls.Monitoring;
using GARVOLIX.Controls.Surveillance;
using GARVOLIX.Controls.Surveillance.Helpers;
using GARVOLIX.Controls.WindowBase;
using System;
using System.Windows;

namespace GARVOLIX.Controls.Windows
{
    /// <summary>
    /// Логика взаимодействия для MonitoringWindow.xaml
    /// </summary>
    public partial class MonitoringWindow : GarvolixWindow
    {
        public MonitoringWindow()
        {
            InitializeComponent();
            Loaded += MonitoringWindow_Loaded;
        }

        private void MonitoringWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing makes the context copy run once, even if Loaded fires again.
            Loaded -= MonitoringWindow_Loaded;
            var monitoringControl = CommonControl.ContentArea as MonitoringControl;
            if (monitoringControl == null) return;
            DataContext = monitoringControl.DataContext;
        }

        private void MonitoringWindow_OnClose(object sender, EventArgs e)
        {
            OpenedWindowsList.Instance.Remove(this);
            var monitoringControl = CommonControl.ContentArea as MonitoringControl;
            if (monitoringControl == null) return;
            // Disposed only when the content area really holds a MonitoringControl; other content
            // is left alone.
            monitoringControl.Dispose();
        }

        public void SetVisibleExportTab()
        {
            var monitoringControl = CommonControl.ContentArea as MonitoringControl;
            if (monitoringControl == null) return;
            monitoringControl.SetVisibleExportTab();
        }

    }
}
