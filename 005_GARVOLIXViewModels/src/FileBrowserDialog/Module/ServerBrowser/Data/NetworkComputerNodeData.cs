/*
 * Node data for a computer found on the network from a server: the computer name is the caption,
 * its path is the IDirectoryNode path, and the node is not editable.
 */
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.FileSystemBrowser.Server;
using GARVOLIX.MarshalObjects;
using GARVOLIX.Utils;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.FileBrowserDialog.Module.ServerBrowser.Data
{
   public class NetworkComputerNodeData : NodeDataBase, IDirectoryNode, IDirectoryEditable
   {
      public readonly clConfigServer Server;
      public readonly clNetworkComputer Computer;
      public NetworkComputerNodeData(clConfigServer server, clNetworkComputer computer)
      {
         Server = server;
         Computer = computer;
      }

      public override bool EqualsTo(ItemData obj)
      {
         NetworkComputerNodeData e = (NetworkComputerNodeData)obj;
         // Two nodes are equal when the server, the group name and the computer path all match;
         // the string comparisons are ordinal and case-sensitive, and obj must be a
         // NetworkComputerNodeData.
         return Server.Equals(e.Server) && 
                Computer.GroupName.Equals(e.Computer.GroupName) && 
                Computer.Path.Equals(e.Computer.Path);
      }
      public override int GetHashCodeDict()
      {
         // Hashes exactly the three parts that EqualsTo compares, plus the type, so equal computer
         // nodes always hash alike.
         return Server.GetHashCode() ^ Computer.GroupName.GetHashCode() ^ Computer.Path.GetHashCode() ^
                GetType().GetHashCode();
      }

      public override string NodeImageKey
      {
         get { return "FileSystemModule.IconNetworkComputer"; }
      }
      public override string NodeCaption
      {
         get { return Computer.Name; }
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
         get { return Computer.Path; }
      }

      public bool IsEditable
      {
         get { return false; }
      }
   }
}
