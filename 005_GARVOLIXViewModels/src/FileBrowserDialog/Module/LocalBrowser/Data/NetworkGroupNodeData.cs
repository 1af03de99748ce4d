/*
 * Node data wrapping a clNetworkGroup, which BasicScenario expands into the group's network
 * computers. It implements IDirectoryNode but not IDirectoryEditable, though it still defines an
 * IsEditable property that returns false.
 */
using GARVOLIX.Client.FileSystemBrowser.Local;
using GARVOLIX.MarshalObjects;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.FileBrowserDialog.Module.LocalBrowser.Data
{
    public class NetworkGroupNodeData : NodeDataBase, IDirectoryNode
    {
        /// <summary>
        /// Set by the constructor; its Name serves as both the caption and the identity.
        /// </summary>
        public readonly clNetworkGroup  Group;

        public NetworkGroupNodeData(clNetworkGroup group)
        {
            Group = group;
        }

        public override bool EqualsTo(ItemData obj)
        {
            var convertedObj = (NetworkGroupNodeData)obj;
            // NodeCaption is Group.Name, so both clauses compare the same string; equality amounts
            // to an ordinal, case-sensitive comparison of group names.
            return NodeCaption.Equals(convertedObj.NodeCaption) && Group.Name.Equals(convertedObj.Group.Name);
        }

        public override int GetHashCodeDict()
        {
            return NodeCaption.GetHashCode() ^ Group.Name.GetHashCode() ^ GetType().GetHashCode();
        }

      
        public override string NodeImageKey
        {
            get { return FileSystemModuleBase.Icons.IconNetworkGroup; }
        }

        public override string NodeCaption
        {
            get { return Group.Name; }
        }

        string IDirectoryNode.Name
        {
            get { return NodeCaption; }
        }

        string IDirectoryNode.Path
        {
            // A group has no path of its own, so an empty string is returned, as with
            // ComputerNodeData.
            get { return string.Empty; }
        }

        public bool IsEditable
        {
            get { return false; }
        }
    }
}
