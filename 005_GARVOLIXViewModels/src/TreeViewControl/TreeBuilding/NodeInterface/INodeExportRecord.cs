/*
 * Exposes one playback record; INodeExportRecords exposes a list of them.
 */
using GARVOLIX.Client.Archive;

namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface
{
    public interface INodeExportRecord
    {
        clPlayBackDeviceRecord Record { get; }
    }
}
