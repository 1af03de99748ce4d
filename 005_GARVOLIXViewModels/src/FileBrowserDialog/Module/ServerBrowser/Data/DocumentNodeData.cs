/*
 * Node data for the documents location on a server, built and compared like the desktop node but
 * with the folder icon and the document caption; it is editable.
 */
using GARVOLIX.Client.Configs;
using GARVOLIX.MarshalObjects;
using GARVOLIX.Utils;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

using Path = System.IO.Path;

namespace GARVOLIX.ViewModels.FileBrowserDialog.Module.ServerBrowser.Data
{
   public class DocumentNodeData : NodeDataBase, IDirectoryNode, IDirectoryEditable
   {
      public readonly clConfigServer Server;
      public readonly string         Path;

      public DocumentNodeData(clConfigServer server, string path)
      {
         Server = server;
         Path = path;
      }

      /// <summary>
      /// Two nodes are equal when the servers are equal and the paths match ordinally, case
      /// included; obj must be a DocumentNodeData or the cast throws.
      /// </summary>
      public override bool EqualsTo(ItemData obj)
      {
         DocumentNodeData e = (DocumentNodeData)obj;
         return Server.Equals(e.Server) && Path.Equals(e.Path);
      }
      public override int GetHashCodeDict()
      {
         // Adding the type hash makes a document node and a desktop node with the same server and
         // path hash differently in most cases.
         return Server.GetHashCode() ^ Path.GetHashCode() ^ GetType().GetHashCode();
      }

      public override string NodeImageKey
      {
         get { return "FileSystemModule.IconFolder"; }
      }
      public override string NodeCaption
      {
         get { return FileSystemResource.Document; }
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
         get { return Path; }
      }

      public bool IsEditable
      {
         get { return true; }
      }
   }
}
