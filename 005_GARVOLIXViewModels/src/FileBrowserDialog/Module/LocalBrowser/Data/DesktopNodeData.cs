/*
 * Node data for the desktop folder, built with the folder path; BasicScenario lists its files and
 * directories. The caption is the fixed FileSystemResource.Desktop string, so two instances differ
 * only by Path.
 */
using GARVOLIX.MarshalObjects;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.FileBrowserDialog.Module.LocalBrowser.Data
{
    public class DesktopNodeData : NodeDataBase, IDirectoryNode, IDirectoryEditable
    {
        /// <summary>
        /// Set once in the constructor and also exposed through the explicit IDirectoryNode.Path.
        /// </summary>
        public readonly string Path;

        public DesktopNodeData(string path)
        {
            Path = path;
        }

        public override bool EqualsTo(ItemData obj)
        {
            var convertedObj = (DesktopNodeData)obj;
            // obj must be a DesktopNodeData, and this Path must be non-null because Equals is
            // called on it. The comparison is ordinal and case-sensitive.
            return NodeCaption.Equals(convertedObj.NodeCaption) && Path.Equals(convertedObj.Path);
        }

        public override int GetHashCodeDict()
        {
            // The hash uses the same fields as EqualsTo, so equal nodes hash alike; a null Path
            // throws here.
            return NodeCaption.GetHashCode() ^ Path.GetHashCode() ^ GetType().GetHashCode();
        }

        public override string NodeImageKey
        {
            get { return FileSystemModuleBase.Icons.IconDesktop; }
        }

        public override string NodeCaption
        {
            get { return FileSystemResource.Desktop; }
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
        /// Unlike the Computer entry, the desktop reports itself editable.
        /// </summary>
        public bool IsEditable
        {
            get { return true; }
        }
    }
}
