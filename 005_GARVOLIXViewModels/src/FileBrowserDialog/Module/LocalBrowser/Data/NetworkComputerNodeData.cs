/*
 * Node data wrapping a clNetworkComputer, which BasicScenario expands into that computer's shares.
 * Identity combines the caption (Computer.Name), the group name and the path, so the same computer
 * listed under two groups forms two distinct nodes. It is not editable.
 */
using GARVOLIX.Client.FileSystemBrowser.Local;
using GARVOLIX.MarshalObjects;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.FileBrowserDialog.Module.LocalBrowser.Data
{
    public class NetworkComputerNodeData : NodeDataBase, IDirectoryNode, IDirectoryEditable
    {
        /// <summary>
        /// Set by the constructor; the caption, GroupName and Path read from it drive equality and
        /// hashing.
        /// </summary>
        public readonly clNetworkComputer Computer;

        public NetworkComputerNodeData(clNetworkComputer computer)
        {
            Computer = computer;
        }

        public override bool EqualsTo(ItemData obj)
        {
            var convertedObj = (NetworkComputerNodeData)obj;
            // All three strings are compared with ordinal, case-sensitive Equals. GroupName and
            // Path must be non-null on this instance, and obj must be a NetworkComputerNodeData.
            return NodeCaption.Equals(convertedObj.NodeCaption) && Computer.GroupName.Equals(convertedObj.Computer.GroupName) && Computer.Path.Equals(convertedObj.Computer.Path);
        }

        public override int GetHashCodeDict()
        {
            // Hashes the same three fields plus the type, so nodes that are equal under EqualsTo
            // also hash alike.
            return NodeCaption.GetHashCode() ^ Computer.GroupName.GetHashCode() ^ Computer.Path.GetHashCode() ^ GetType().GetHashCode();
        }

        public override string NodeImageKey
        {
            get { return FileSystemModuleBase.Icons.IconNetworkComputer; }
        }

        public override string NodeCaption
        {
            get { return Computer.Name; }
        }

        string IDirectoryNode.Name
        {
            get { return NodeCaption; }
        }

        string IDirectoryNode.Path
        {
            get { return Computer.Path; }
        }


        public bool IsEditable
        {
            // Computers are read-only in the tree, the same as the Computer and group entries.
            get { return false; }
        }
    }
}
