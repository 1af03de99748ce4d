/*
 * Opens the fast-download window. It first closes any fast-download windows the owner already has,
 * then resolves a new window from the container and binds it to the one shared view model. Next it
 * loads that view model with the local or device archive helper, the channel and the base time,
 * and finally shows the window.
 */
using System.Linq;
using System.Windows;
using GARVOLIX.Client.Device;
using GARVOLIX.Controls.WindowBase;
using GARVOLIX.ViewModels.DownloadArchive;
using GARVOLIX.ViewModels.DownloadArchive.Fast;
using GARVOLIX.ViewModels.TabCommandControls;
using System;

namespace GARVOLIX.Controls.DownloadArchive.Fast
{
    public class DownloadFastManager : IDownloadFastManager
    {
        /// <summary>
        /// This one instance is shared by every window this manager opens, so each Run binds the
        /// same view model again.
        /// </summary>
        private readonly IDownloadFastVm _viewModel;
        private readonly IDownloadArhive _downloadArchiveLocal;
        private readonly IDownloadArhive _downloadArchiveDevice;

        public DownloadFastManager(IDownloadFastVm downloadFastVm, LocalArchiveDowloadedHelper localDownloaderHelper, DeviceDowloadedArhiveHelper deviceDownloaderHelper)
        {
            _viewModel = downloadFastVm;
            _downloadArchiveLocal = localDownloaderHelper;
            _downloadArchiveDevice = deviceDownloaderHelper;
        }

        public void Run(bool isLocalArchive, clChannel channel, DateTime baseTime, Window ownerWindow = null)
        {
            // get needed parameters
            ownerWindow = ownerWindow ?? Application.Current.MainWindow;

            // Cast assumes every owned window derives from GarvolixWindowBase. Any other owned
            // window throws here.
            var openedWindows = ownerWindow.OwnedWindows.Cast<GarvolixWindowBase>().Where(window => window.GetType() == typeof(DownloadFastWindow));
            foreach (var localwindow in openedWindows)
            {
                localwindow.Close();
            }
            var window = IoCControls.Instance.GetByInterface<IDownloadFastWindow>();

            window.WindowDataContext = _viewModel;

            // When there is no channel, the old windows are still closed and a new window is
            // created and bound, but the view model is not updated and the window is never shown.
            if (channel == null) return;
            _viewModel.UpdateProperties(isLocalArchive ? _downloadArchiveLocal : _downloadArchiveDevice, channel, baseTime);
            window.ShowWindow(ownerWindow);
        }
    }
}
