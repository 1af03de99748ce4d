/*
 * Node data wrapping a clFile. BasicScenario has no branch for this type, so expanding a file node
 * yields no children. The caption comes from the file's Name, and identity comes from its Path.
 */
using GARVOLIX.Client.FileSystemBrowser.Local;
using GARVOLIX.MarshalObjects;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.FileBrowserDialog.Module.LocalBrowser.Data
{
    public class FileNodeData : NodeDataBase, IDirectoryNode, IDirectoryEditable
    {
        /// <summary>
        /// The wrapped file, set once by the constructor; every getter reads Name or Path from it.
        /// </summary>
        public readonly clFile FileInfo;

        public FileNodeData(clFile fileInfo)
        {
            FileInfo = fileInfo;
        }

      
        public override string NodeImageKey
        {
            get { return FileSystemModuleBase.Icons.IconFile; }
        }

        public override string NodeCaption
        {
            get { return FileInfo.Name; }
        }

        public override bool EqualsTo(ItemData obj)
        {
            var convertedObj = (FileNodeData)obj;
            // Only Path is compared, with ordinal case-sensitive ==, so two wrappers with the same
            // path match even if their Name values differ.
            return FileInfo.Path == convertedObj.FileInfo.Path;
        }

        public override int GetHashCodeDict()
        {
            // Matches EqualsTo by hashing Path, XORed with the type hash so it differs from a
            // folder at the same path.
            return FileInfo.Path.GetHashCode() ^ GetType().GetHashCode();
        }

        string IDirectoryNode.Name
        {
            get { return NodeCaption; }
        }

        string IDirectoryNode.Path
        {
            get { return FileInfo.Path; }
        }

        public bool IsEditable
        {
            // Files are not editable, unlike folders and drives.
            get { return false; }
        }
        
    }
}
