/*
 * Exposes a list of playback records; INodeExportRecord is the single-record form.
 */
using GARVOLIX.Client.Archive;
using System.Collections.Generic;

namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface
{
    public interface INodeExportRecords
    {
        List<clPlayBackDeviceRecord> Records { get; }
    }
}
