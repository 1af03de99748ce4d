/*
 * Node data for the documents folder, built with its path; BasicScenario lists its files and
 * directories. It shows the plain folder icon with the fixed FileSystemResource.Document caption,
 * so instances differ only by Path.
 */
using GARVOLIX.MarshalObjects;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using System;

namespace GARVOLIX.ViewModels.FileBrowserDialog.Module.LocalBrowser.Data
{
    public class DocumentNodeData : NodeDataBase, IDirectoryNode,IDirectoryEditable
    {
        /// <summary>
        /// Assigned once by the constructor; IDirectoryNode.Path returns this same value.
        /// </summary>
        public readonly string Path;

        public DocumentNodeData(string path)
        {
            Path = path;
        }

        public override bool EqualsTo(ItemData obj)
        {
            var convertedObj = (DocumentNodeData)obj;
            // obj must be a DocumentNodeData, and Path must be non-null. The path comparison is
            // ordinal, so "C:\Docs" and "c:\docs" are not equal.
            return NodeCaption.Equals(convertedObj.NodeCaption) && Path.Equals(convertedObj.Path);
        }

        public override int GetHashCodeDict()
        {
            // Built from the same caption and Path as EqualsTo, mixed with the type hash, so a
            // DesktopNodeData with the same path usually gets a different hash.
            return NodeCaption.GetHashCode() ^ Path.GetHashCode() ^ GetType().GetHashCode();
        }

        public override string NodeImageKey
        {
            get { return FileSystemModuleBase.Icons.IconFolder; }
        }

        public override string NodeCaption
        {
            get { return FileSystemResource.Document; }
        }

        string IDirectoryNode.Name
        {
            get { return NodeCaption; }
        }

        string IDirectoryNode.Path
        {
            get { return Path; }
        }

        /// <summary>
        /// Reported as editable, the same as the desktop and folder nodes.
        /// </summary>
        public bool IsEditable 
        {
            get { return true; }
        }
    }
}
