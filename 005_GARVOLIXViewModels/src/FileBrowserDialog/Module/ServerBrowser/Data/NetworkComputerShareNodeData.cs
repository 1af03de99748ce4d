/*
 * Node data for a shared folder on a network computer as seen from a server: the share name is the
 * caption, and the share path serves as both the identity and the IDirectoryNode path. The node is
 * editable, and BasicScenario lists its files and directories when it is expanded.
 */
using GARVOLIX.Client;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.FileSystemBrowser.Server;
using GARVOLIX.MarshalObjects;
using GARVOLIX.Utils;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

using Path = System.IO.Path;

namespace GARVOLIX.ViewModels.FileBrowserDialog.Module.ServerBrowser.Data
{
   public class NetworkComputerShareNodeData : NodeDataBase, IDirectoryNode, IDirectoryEditable
   {
      public readonly clConfigServer        Server;
      public readonly clNetworkComputerShare FolderShare;
      public NetworkComputerShareNodeData(clConfigServer server, clNetworkComputerShare folderShare)
      {
         Server = server;
         FolderShare = folderShare;
      }

      public override bool EqualsTo(ItemData obj)
      {
         NetworkComputerShareNodeData e = (NetworkComputerShareNodeData)obj;
         // Two nodes are equal when the servers are equal and the share paths match ordinally,
         // case included; obj must be a NetworkComputerShareNodeData.
         return Server.Equals(e.Server) && FolderShare.Path.Equals(e.FolderShare.Path);
      }
      public override int GetHashCodeDict()
      {
         // XOR of the server, share path and type hashes, consistent with EqualsTo.
         return Server.GetHashCode() ^ FolderShare.Path.GetHashCode() ^ GetType().GetHashCode();
      }
      public override string NodeImageKey
      {
         get { return "FileSystemModule.IconNetworkComputerShare"; }
      }
      public override string NodeCaption
      {
         get { return FolderShare.Name; }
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
         get { return FolderShare.Path; }
      }

      public bool IsEditable
      {
         get { return true; }
      }
   }
}
