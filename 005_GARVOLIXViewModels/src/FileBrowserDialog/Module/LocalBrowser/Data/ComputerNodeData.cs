/*
 * Stateless node data for the Computer entry, which BasicScenario expands into drives. Its caption
 * is the fixed FileSystemResource.Computer string, its icon is the network-computer key, and its
 * directory path is empty.
 */
using GARVOLIX.MarshalObjects;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.FileBrowserDialog.Module.LocalBrowser.Data
{
    public class ComputerNodeData : NodeDataBase, IDirectoryNode,IDirectoryEditable
    {
        public override bool EqualsTo(ItemData obj)
        {
            // The cast throws InvalidCastException unless obj is a ComputerNodeData.
            var convertedObj = (ComputerNodeData)obj;
            // Equality rests only on the resource caption, which is the same for every instance,
            // so any two ComputerNodeData compare equal.
            return NodeCaption.Equals(convertedObj.NodeCaption);
        }

        public override int GetHashCodeDict()
        {
            // XOR of the caption hash with the type hash gives every instance the same value,
            // consistent with EqualsTo.
            return NodeCaption.GetHashCode() ^ GetType().GetHashCode();
        }

        public override string NodeImageKey
        {
            get { return FileSystemModuleBase.Icons.IconNetworkComputer; }
        }

        public override string NodeCaption
        {
            get { return FileSystemResource.Computer; }
        }


        string IDirectoryNode.Name
        {
            get { return NodeCaption; }
        }

        string IDirectoryNode.Path
        {
            // The Computer entry has no file-system path of its own, so an empty string is
            // returned.
            get { return string.Empty; }
        }


        public bool IsEditable
        {
            get { return false; }
        }
    }
}
