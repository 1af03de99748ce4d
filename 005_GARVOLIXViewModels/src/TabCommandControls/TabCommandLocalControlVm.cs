/*
 * Exports local archive events for the given channel nodes and time range through a download
 * archive page built with a local archive helper. It also supplies the player flag and the
 * parameter keys that the base tab command uses.
 */
using System.Collections.Generic;
using GARVOLIX.ViewModels.DownloadArchive;
using GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystemTime;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.TabCommandControls
{
    public class TabCommandLocalControlVm : TabCommandBaseControlVm
    {
        protected override void ExportEventsInternal(List<NodeViewData> nodes, System.DateTime start, System.DateTime end)
        {
            // A new page is built and initialized on each export, before it is asked for a path.
            IDownloadArchivePageControlVm page = new DownloadArchivePageControlVm(new LocalArchiveDowloadedHelper(), new DownloadArchiveFragmentsVm());
            page.Initalization();

            string path = page.GetPathExport();
            // A null or empty export path ends the method without starting any export.
            if (string.IsNullOrEmpty(path))
                return;

            page.StartExport(new DownloadArhiveInfo(nodes, start, end, path, true));
        }

        protected override bool IsPlayer => true;
        /// <summary>
        /// These three keys are literal strings, while the video type and force-expand keys come
        /// from the module's ParameterKeys constants.
        /// </summary>
        protected override string KeyChannels => "ArchiveSystemTimeModule.ChannelNodes";
        protected override string KeyDateTimeStart => "ArchiveSystemTimeModule.DateTimeStart";
        protected override string KeyDateTimeEnd => "ArchiveSystemTimeModule.DateTimeEnd";
        protected override string KeyVideoTypes => ArchiveSystemTimeModule.ParameterKeys.VideoTypes;
        protected override string KeyForceExpandNode => ArchiveSystemTimeModule.ParameterKeys.ForceExpandNode;
    }
}
