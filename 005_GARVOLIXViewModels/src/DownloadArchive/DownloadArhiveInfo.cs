using System;
using System.Collections.Generic;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.DownloadArchive
{
    /// <summary>
    /// Информация для загрузки
    /// </summary>
    public class DownloadArhiveInfo : DownloadArhiveBase 
    {
        public List<NodeViewData> Nodes { get; private set; }
        public DateTime Start { get; private set; }
        public DateTime End { get; private set; }

        /// <summary>
        /// Информация для загрузки
        /// </summary>
        /// <param name="nodes"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="path"></param>
        /// <param name="isAvi"></param>
        public DownloadArhiveInfo(List<NodeViewData> nodes, DateTime start, DateTime end, string path, bool isAvi)
            :base(path,isAvi)
        {
            // The list reference is kept, not copied, so later changes by the caller show through
            // Nodes.
            Nodes = nodes;
            // Start and End are stored as given; nothing here checks that Start precedes End.
            Start = start;
            End = end;
        }
    }
}
