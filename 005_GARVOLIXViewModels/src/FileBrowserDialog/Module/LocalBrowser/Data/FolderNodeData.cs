/*
 * Node data wrapping a clFolder, which also carries a two-step rename. SetName only rewrites the
 * in-memory Name and Path and stores the previous Path in OldPath. Save then renames on disk from
 * OldPath to Path through FileSystemHelper.RenameFolder. Because EqualsTo and the hash use
 * Folder.Path, SetName changes the node's identity before anything changes on disk.
 */
using GARVOLIX.Client.FileSystemBrowser.Local;
using GARVOLIX.MarshalObjects;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;
using System;
using System.IO;
using System.Linq;

namespace GARVOLIX.ViewModels.FileBrowserDialog.Module.LocalBrowser.Data
{
    public class FolderNodeData : NodeDataBase, IDirectoryNode,IDirectoryEditable,INodeRename,INodeRegisterCommand
    {
        /// <summary>
        /// The reference is readonly, but renaming changes the Name, Path and OldPath of the
        /// clFolder it points to.
        /// </summary>
        public readonly clFolder Folder;

        public FolderNodeData(clFolder folder)
        {
            Folder = folder;
        }

        public override string NodeImageKey
        {
            get { return FileSystemModuleBase.Icons.IconFolder; }
        }

        public override string NodeCaption
        {
            get { return Folder.Name; }
        }

        public override bool EqualsTo(ItemData obj)
        {
            var convertedObj = (FolderNodeData)obj;
            return Folder.Path == convertedObj.Folder.Path;
        }

        public override int GetHashCodeDict()
        {
            return Folder.Path.GetHashCode() ^ GetType().GetHashCode();
        }

        string IDirectoryNode.Name
        {
            get { return NodeCaption; }
        }

        string IDirectoryNode.Path
        {
            get { return Folder.Path; }
        }


        public bool IsEditable
        {
            get { return true; }
        }

        void INodeRename.SetName(string name)
        {
            // The check ignores case, so SetName("docs") on a folder named "Docs" returns at once,
            // and a case-only rename never reaches Save.
            if (this.Folder.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
            {
                // Name is not changed
                return;
            }
           
            // OldPath is overwritten with the current Path on every call, so Save must follow each
            // SetName before the next SetName.
            Folder.OldPath = Folder.Path;
            // The parent directory is kept: Path C:\data\old with name "new" gives C:\data\new.
            // For a root path, GetDirectoryName returns null, and Path.Combine then throws
            // ArgumentNullException.
            Folder.Path = Path.Combine(System.IO.Path.GetDirectoryName(Folder.Path), name);
            Folder.Name = name;
        }

        void INodeRename.Save(string name)
        {
            // Returns early when no old path has been recorded, or when the old and new paths
            // differ only by case.
            if (string.IsNullOrEmpty(Folder.OldPath) || Folder.OldPath.Equals(Folder.Path, StringComparison.OrdinalIgnoreCase))
            {
                // Name is not changed
                return;
            }
            // If this call throws, OldPath is left unchanged, so a later Save tries the same
            // rename again.
            FileSystemHelper.RenameFolder(Folder.OldPath, Folder.Path);
            // Setting OldPath equal to Path marks the rename as done, so a second Save returns
            // early.
            Folder.OldPath = Folder.Path;
        }

        string INodeRename.Validate(string name)
        {
            return null;
        }

        /// <summary>
        /// Data that is not a FolderNodeData is always allowed. A folder is allowed only when its
        /// Folders sequence contains at least one item.
        /// </summary>
        bool INodeRegisterCommand.CanRegister(ItemData data)
        {
            var thisData = data as FolderNodeData;
            if (thisData == null) return true;

            return thisData.Folder.Folders.Any();
        }
    }
}
