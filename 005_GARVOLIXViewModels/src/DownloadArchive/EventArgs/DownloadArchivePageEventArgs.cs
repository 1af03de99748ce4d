/*
 * Event data for the download page that bundles the channels, export mode, fragment list and
 * download object; each value is assigned once in the constructor and can only be read afterwards.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects.Marshal.Export;
using GARVOLIX.ViewModels.DownloadArchive;

namespace GARVOLIX.ViewModels.DownloadArchive.EventArgs
{
    /// <summary>
    /// Окно загрузки
    /// </summary>
    public class DownloadArchivePageEventArgs : System.EventArgs
    {
        public List<clChannel> Channels { get; private set; }
        public MarshalExportArchiveMode Mode { get; private set; }
        public List<MarshalPackFragment> Fragments { get; private set; }
        public IDownloadArhive DownloadArhive { get; private set; }

        /// <summary>
        /// The lists are stored as the references passed in, so later changes made to them are seen
        /// through these properties.
        /// </summary>
        public DownloadArchivePageEventArgs(List<clChannel> channels, MarshalExportArchiveMode mode, List<MarshalPackFragment> fragments, IDownloadArhive downloadArhive)
        {
            Channels = channels;
            Mode = mode;
            Fragments = fragments;
            DownloadArhive = downloadArhive;
        }
    }
}
