/*
 * Node data for the desktop location on a server: its identity is the server plus the path, its
 * caption is a fixed resource string, and it is editable.
 */
using GARVOLIX.Client;
using GARVOLIX.Client.Configs;
using GARVOLIX.MarshalObjects;
using GARVOLIX.Utils;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

using Path = System.IO.Path;

namespace GARVOLIX.ViewModels.FileBrowserDialog.Module.ServerBrowser.Data
{
   public class DesktopNodeData : NodeDataBase, IDirectoryNode, IDirectoryEditable
   {
      public readonly clConfigServer Server;
      public readonly string         Path;

      public DesktopNodeData(clConfigServer server, string path)
      {
         Server = server;
         Path = path;
      }

      /// <summary>
      /// Expects obj to be a DesktopNodeData; the path comparison is ordinal and case-sensitive.
      /// </summary>
      public override bool EqualsTo(ItemData obj)
      {
         DesktopNodeData e = (DesktopNodeData)obj;
         return Server.Equals(e.Server) && Path.Equals(e.Path);
      }
      public override int GetHashCodeDict()
      {
         // The XOR of the server, path and type hashes matches EqualsTo, since equal nodes share
         // all three parts.
         return Server.GetHashCode() ^ Path.GetHashCode() ^ GetType().GetHashCode();
      }

      public override string NodeImageKey
      {
         get { return "FileSystemModule.IconDesktop"; }
      }
      public override string NodeCaption
      {
         get { return FileSystemResource.Desktop; }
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
