using System.Collections.Generic;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects.Marshal.Export;

namespace GARVOLIX.ViewModels.DownloadArchive
{
    /// <summary>
    /// Информация для загрузки по фрагментам
    /// </summary>
    public class DownloadArhiveInfoByFragment : DownloadArhiveBase 
    {
        #region Properties

        /// <summary>
        /// Fragments and Channels are stored by reference; the constructor accepts null for either.
        /// </summary>
        public List<MarshalPackFragment> Fragments { get; private set; }
        public List<clChannel> Channels { get; private set; }
        public MarshalExportArchiveMode Mode { get; private set; }
        /// <summary>
        /// Defaults to null when the caller omits it, so readers must handle a missing file name.
        /// </summary>
        public string FileName { get; private set; }

        #endregion

        /// <summary>
        /// Информация для загрузки по фрагментам
        /// </summary>
        /// <param name="fragments"></param>
        /// <param name="path"></param>
        /// <param name="isAvi"></param>
        /// <param name="channels"></param>
        /// <param name="mode"></param>
        /// <param name="fileName"></param>
        public DownloadArhiveInfoByFragment(List<MarshalPackFragment> fragments, string path, bool isAvi, List<clChannel> channels, MarshalExportArchiveMode mode, string fileName = null)
            : base(path,isAvi)
        {
            // Path and IsAvi are set first by the base constructor; these assignments only add the
            // fragment-specific data.
            Fragments = fragments;
            Channels = channels;
            Mode = mode;
            FileName = fileName;
        }
    }
}
