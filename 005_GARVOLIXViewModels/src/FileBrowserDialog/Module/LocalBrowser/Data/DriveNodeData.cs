/*
 * Node data wrapping a clDriver for one drive, whose contents BasicScenario lists through
 * GetFilesAndDir. The icon is chosen from the drive's DriveType. The caption comes from the
 * driver's Name, while equality, hash and IDirectoryNode.Path use its Path, so two nodes for one
 * path count as the same node whatever their captions.
 */
using GARVOLIX.Client.FileSystemBrowser.Local;
using GARVOLIX.MarshalObjects;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using System.IO;

namespace GARVOLIX.ViewModels.FileBrowserDialog.Module.LocalBrowser.Data
{
    public class DriveNodeData : NodeDataBase, IDirectoryNode, IDirectoryEditable
    {
        /// <summary>
        /// Assigned once in the constructor; the property getters below read from it each time they
        /// are called.
        /// </summary>
        public readonly clDriver DriveInfo;

        public DriveNodeData(clDriver info)
        {
            DriveInfo = info;
        }

        public override string NodeImageKey
        {
            get
            {

                // DriveType is the System.IO enum. For example, a Fixed drive gets IconDriveFixed
                // and a Network drive gets IconDriveNetwork.
                switch (DriveInfo.DriveType)
                {
                    case DriveType.CDRom:
                        return FileSystemModuleBase.Icons.IconDriveCDROM;

                    case DriveType.Fixed:
                        return FileSystemModuleBase.Icons.IconDriveFixed;

                    case DriveType.Removable:
                        // Removable drives are given the no-access icon key.
                        return FileSystemModuleBase.Icons.IconDriveNoAccess;

                    // NoRootDirectory, Unknown and any other value, such as DriveType.Ram, all
                    // fall back to the folder icon.
                    case DriveType.NoRootDirectory:
                        return FileSystemModuleBase.Icons.IconFolder;

                    case DriveType.Network:
                        return FileSystemModuleBase.Icons.IconDriveNetwork;

                    case DriveType.Unknown:
                        return FileSystemModuleBase.Icons.IconFolder;

                    default:
                        return FileSystemModuleBase.Icons.IconFolder;
                }
            }
        }

        public override string NodeCaption
        {
            get { return DriveInfo.Name; }
        }

        public override bool EqualsTo(ItemData obj)
        {
            var convertedObj = (DriveNodeData)obj;
            // String == is ordinal and case-sensitive, so "C:\" and "c:\" count as different
            // drives. The Name is not compared.
            return DriveInfo.Path == convertedObj.DriveInfo.Path;
        }

        public override int GetHashCodeDict()
        {
            // Same Path as EqualsTo, XORed with the type hash; Path must be non-null here.
            return DriveInfo.Path.GetHashCode() ^ GetType().GetHashCode();
        }

        string IDirectoryNode.Name
        {
            get { return NodeCaption; }
        }

        string IDirectoryNode.Path
        {
            get { return DriveInfo.Path; }
        }

        public bool IsEditable
        {
            get
            {
                return true;
            }
        }
    }
}
