/*
 * Topmost, modeless fast-download window. It handles its view model's OnFastExportStarted event by
 * hiding itself, activating its owner and opening the monitoring window. The subscription follows
 * the DataContext: it moves when the context changes and is removed when the window closes, so a
 * view model that outlives the window stops calling into it.
 */
using System;
using System.Windows;
using GARVOLIX.ViewModels;
using GARVOLIX.ViewModels.DownloadArchive.Fast;
using GARVOLIX.Controls.WindowBase;
using GARVOLIX.TaskClient.WcfOperator;
namespace GARVOLIX.Controls.DownloadArchive.Fast
{
    /// <summary>
    /// Interaction logic for DownloadFastWindow.xaml
    /// </summary>
    public partial class DownloadFastWindow : GarvolixModalWindow, IDownloadFastWindow
    {
        public DownloadFastWindow()
        {
            InitializeComponent();
            DataContextChanged += DownloadFastWindow_DataContextChanged;
            Closed += (s, args) =>
            {
                var closedDataContext = DataContext as IDownloadFastVm;
                if (closedDataContext != null)
                {
                    closedDataContext.OnFastExportStarted -= vm_OnFastExportStarted;
                }
            };
        }

        private void DownloadFastWindow_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            var oldDataContext = e.OldValue as IDownloadFastVm;
            if (oldDataContext != null)
            {
                oldDataContext.OnFastExportStarted -= vm_OnFastExportStarted;
            }
            var dataContext = e.NewValue as IDownloadFastVm;
            if (dataContext != null)
            {
                dataContext.OnFastExportStarted += vm_OnFastExportStarted;
            }
        }

        /// <summary>
        /// Hides rather than closes. The window stays in its owner's OwnedWindows, where the
        /// manager's next Run closes it.
        /// </summary>
        void vm_OnFastExportStarted(object sender, EventArgs e)
        {
            Hide();
            if (Owner != null)
            {
                Owner.Activate();
            }
            IoCServiceViewModels.Instance.Get<IOperatorFacade>().OpenMonitoringWindow(true);
        }

        #region IDownloadFastWindow members implementation

        public object WindowDataContext
        {
            get
            {
                return DataContext;
            }
            set
            {
                DataContext = value;
            }
        }

        /// <summary>
        /// Uses the main window as owner when none is given. Show returns at once, unlike
        /// ShowDialog, and Topmost keeps the window above non-topmost windows.
        /// </summary>
        public void ShowWindow(Window ownerWindow = null)
        {
            Owner = ownerWindow ?? Application.Current.MainWindow;
            Topmost = true;
            Show();
        }

        #endregion
    }
}
