/*
 * Node data wrapping a clNetworkComputerShare, which BasicScenario expands into files and
 * directories in the same way as a local folder. The caption is the share's Name, and identity is
 * Name plus Path. Unlike the computer and group nodes above it, a share reports IsEditable as
 * true.
 */
using GARVOLIX.Client.FileSystemBrowser.Local;
using GARVOLIX.MarshalObjects;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.FileBrowserDialog.Module.LocalBrowser.Data
{
    public class NetworkComputerShareNodeData : NodeDataBase, IDirectoryNode, IDirectoryEditable
    {
        /// <summary>
        /// Set once by the constructor; its Name serves as the caption and its Path as the identity
        /// and directory path.
        /// </summary>
        public readonly clNetworkComputerShare FolderShare;

        public NetworkComputerShareNodeData(clNetworkComputerShare folderShare)
        {
            FolderShare = folderShare;
        }

        public override bool EqualsTo(ItemData obj)
        {
            var convertedObj = (NetworkComputerShareNodeData)obj;
            // obj must be a NetworkComputerShareNodeData; Name and Path are compared ordinally and
            // case-sensitively, and Path must be non-null.
            return NodeCaption.Equals(convertedObj.NodeCaption) && FolderShare.Path.Equals(convertedObj.FolderShare.Path);
        }

        public override int GetHashCodeDict()
        {
            // Uses the same Name and Path as EqualsTo, XORed with the type hash.
            return NodeCaption.GetHashCode() ^ FolderShare.Path.GetHashCode() ^ GetType().GetHashCode();
        }

        public override string NodeImageKey
        {
            get { return FileSystemModuleBase.Icons.IconNetworkComputerShare; }
        }

        public override string NodeCaption
        {
            get { return FolderShare.Name; }
        }

        string IDirectoryNode.Name
        {
            get { return NodeCaption; }
        }

        string IDirectoryNode.Path
        {
            get { return FolderShare.Path; }
        }


        public bool IsEditable
        {
            // Shares can be edited, like local folders.
            get { return true; }
        }
    }
}
