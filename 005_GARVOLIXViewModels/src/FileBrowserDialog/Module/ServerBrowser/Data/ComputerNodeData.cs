/*
 * Node data for the computer node of a server, which stands for the server as a whole: it exposes
 * that server through IDirectoryNode with an empty path and is not editable.
 */
using System;
using GARVOLIX.Client.Configs;
using GARVOLIX.MarshalObjects;
using GARVOLIX.Utils;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.Client;

namespace GARVOLIX.ViewModels.FileBrowserDialog.Module.ServerBrowser.Data
{
   public class ComputerNodeData : NodeDataBase, IDirectoryNode, IDirectoryEditable
   {
      public readonly clConfigServer Server;

      public ComputerNodeData(clConfigServer server)
      {
         Server = server;
      }

      /// <summary>
      /// Expects obj to be a ComputerNodeData, since the direct cast throws otherwise; two nodes
      /// are equal when their servers are equal.
      /// </summary>
      public override bool EqualsTo(ItemData obj)
      {
         ComputerNodeData e = (ComputerNodeData)obj;
         return Server.Equals(e.Server);
      }

      public override int GetHashCodeDict()
      {
         // Mixing in the type's hash keeps this node apart from other node kinds built on the same
         // server.
         return Server.GetHashCode() ^ GetType().GetHashCode();
      }
      public override string NodeImageKey
      {
         get { return "FileSystemModule.IconNetworkComputer"; }
      }

      public override string NodeCaption
      {
         get { return FileSystemResource.Computer; }
      }
      
      clConfigServer   IDirectoryNode.Server
      {
         get { return Server; }
      }

      string IDirectoryNode.Name 
      { 
         get { return NodeCaption; }
      }

      string IDirectoryNode.Path
      {
         get { return String.Empty; }
      }

      public bool IsEditable
      {
         get { return false; }
      }
   }
}
