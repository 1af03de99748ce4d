/*
 * Device variant of the tab commands. It names the DriversDeviceTimeModule parameter keys a search
 * uses and exports selected events through a device archive page.
 */
using System;
using System.Collections.Generic;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Device;
using GARVOLIX.Utils;
using GARVOLIX.ViewModels.DownloadArchive;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.TabCommandControls.EventArgs;
using GARVOLIX.ViewModels.TreeViewControl;
using GARVOLIX.ViewModels.TreeViewControl.Module.DriversDeviceTime;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;

namespace GARVOLIX.ViewModels.TabCommandControls
{
    public class TabCommandDeviceControlVm : TabCommandBaseControlVm
    {
        private IDownloadArchivePageControlVm _archiveVm;

        /// <summary>
        /// Each export builds and initialises a new device archive page and asks it for an export
        /// path. A null or empty path ends the export without starting it.
        /// </summary>
        protected override void ExportEventsInternal(List<NodeViewData> nodes, DateTime start, DateTime end)
        {
            _archiveVm = new DownloadArchivePageControlVm(new DeviceDowloadedArhiveHelper(),
                 new DownloadArchiveFragmentsVm());
            _archiveVm.Initalization();
            string pathExport = _archiveVm.GetPathExport();
            if (string.IsNullOrEmpty(pathExport))
                return;

            _archiveVm.StartExport(new DownloadArhiveInfo(nodes, start, end, pathExport, true));
        }

        /// <summary>
        /// Device tabs report false in the fragment export event.
        /// </summary>
        protected override bool IsPlayer
        {
            get { return false; }
        }

        /// <summary>
        /// Channel, start and end keys are literal strings, while the video type and expand keys
        /// come from DriversDeviceTimeModule.ParameterKeys.
        /// </summary>
        protected override string KeyChannels
        {
            get { return "DriversDeviceTimeModule.ChannelNodes"; }
        }

        protected override string KeyDateTimeStart
        {
            get { return "DriversDeviceTimeModule.DateTimeStart"; }
        }

        protected override string KeyDateTimeEnd
        {
            get { return "DriversDeviceTimeModule.DateTimeEnd"; }
        }

        protected override string KeyVideoTypes
        {
            get { return DriversDeviceTimeModule.ParameterKeys.VideoTypes; }
        }

        protected override string KeyForceExpandNode
        {
            get { return DriversDeviceTimeModule.ParameterKeys.ForceExpandNode; }
        }
    }
}
