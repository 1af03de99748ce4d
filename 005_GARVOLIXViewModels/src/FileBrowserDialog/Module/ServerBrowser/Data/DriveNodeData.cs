/*
 * Node data for one drive of a server, wrapping a clDriver: the drive type picks the icon, the
 * drive name is the caption, and the drive path serves as both the identity and the IDirectoryNode
 * path. The node is editable.
 */
using GARVOLIX.Client;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.FileSystemBrowser.Server;
using GARVOLIX.MarshalObjects;
using GARVOLIX.Utils;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

using DriveType = System.IO.DriveType;
using Path = System.IO.Path;

namespace GARVOLIX.ViewModels.FileBrowserDialog.Module.ServerBrowser.Data
{
   public class DriveNodeData : NodeDataBase, IDirectoryNode, IDirectoryEditable
   {
      public readonly clDriver    DriveInfo;
      public readonly clConfigServer Server;
      public DriveNodeData(clConfigServer server, clDriver info)
      {
         Server = server;
         DriveInfo = info;
      }
      public override string NodeImageKey
      {
         get 
         {
            // CD-ROM, fixed, removable and network drives each get their own icon key;
            // NoRootDirectory, Unknown and any other value fall back to the folder icon.
            switch (DriveInfo.DriveType)
            {
               case DriveType.CDRom:
                  return "FileSystemModule.IconDriveCDROM";
               case DriveType.Fixed:
                  return "FileSystemModule.IconDriveFixed";
               case DriveType.Removable:
                  return "FileSystemModule.IconDriveNoAccess";
               case DriveType.NoRootDirectory:
                  return "FileSystemModule.IconFolder";
               case DriveType.Network:
                  return "FileSystemModule.IconDriveNetwork";
               case DriveType.Unknown:
                  return "FileSystemModule.IconFolder";
               default:
                  return "FileSystemModule.IconFolder";
            }
         }
      }
      public override string NodeCaption
      {
         get { return DriveInfo.Name; }
      }
      public override bool EqualsTo(ItemData obj)
      {
         DriveNodeData e = (DriveNodeData)obj;
         // Only the drive path, compared with ==, decides equality, so the Server field plays no
         // part; obj must be a DriveNodeData.
         return DriveInfo.Path == e.DriveInfo.Path;
         
      }
      public override int GetHashCodeDict()
      {
         // Hashes the same path that EqualsTo compares, plus the type, so equal drive nodes always
         // hash alike.
         return DriveInfo.Path.GetHashCode() ^ GetType().GetHashCode();
      }

      clConfigServer IDirectoryNode.Server
      {
         get { return Server; }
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
         get { return true; }
      }
   }
}
