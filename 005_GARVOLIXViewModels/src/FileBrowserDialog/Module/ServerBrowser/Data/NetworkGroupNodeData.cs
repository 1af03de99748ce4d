/*
 * Node data for a network group seen from a server: the group name is both the caption and the
 * identity, the IDirectoryNode path is empty, and the node is not editable. Unlike its sibling
 * nodes it does not implement IDirectoryEditable, so its IsEditable is reached only through this
 * class.
 */
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.FileSystemBrowser.Server;
using GARVOLIX.MarshalObjects;
using GARVOLIX.Utils;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

using Path = System.IO.Path;

namespace GARVOLIX.ViewModels.FileBrowserDialog.Module.ServerBrowser.Data
{
   public class NetworkGroupNodeData : NodeDataBase, IDirectoryNode
   {
      public readonly clConfigServer Server;
      public readonly clNetworkGroup Group;
      public NetworkGroupNodeData(clConfigServer server, clNetworkGroup group)
      {
         Server = server;
         Group = group;
      }

      public override bool EqualsTo(ItemData obj)
      {
         NetworkGroupNodeData e = (NetworkGroupNodeData)obj;
         // obj must be a NetworkGroupNodeData; groups match on the server and on the group name
         // compared ordinally.
         return Server.Equals(e.Server) && 
                Group.Name.Equals(e.Group.Name);
      }
      public override int GetHashCodeDict()
      {
         return Server.GetHashCode() ^ Group.Name.GetHashCode() ^ GetType().GetHashCode();
      }

      public override string NodeImageKey
      {
         get { return "FileSystemModule.IconNetworkGroup"; }
      }
      public override string NodeCaption
      {
         get { return Group.Name; }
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
         get { return string.Empty; }
      }

      public bool IsEditable
      {
         get { return false; }
      }
   }
}
