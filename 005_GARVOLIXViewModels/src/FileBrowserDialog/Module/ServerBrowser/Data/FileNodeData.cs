/*
 * Node data for a single file on a server, wrapping a clFile: the file name is the caption, the
 * file path serves as both the identity and the IDirectoryNode path, and the node is not editable.
 */
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.FileSystemBrowser.Server;
using GARVOLIX.MarshalObjects;
using GARVOLIX.Utils;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

using Path = System.IO.Path;

namespace GARVOLIX.ViewModels.FileBrowserDialog.Module.ServerBrowser.Data
{
    public class FileNodeData : NodeDataBase, IDirectoryNode, IDirectoryEditable
    {
       public readonly clConfigServer Server;
       public readonly clFile         FileInfo;
       public FileNodeData(clConfigServer server, clFile fileInfo)
       {
          Server = server;
          FileInfo = fileInfo;
       }
       public override string NodeImageKey
       {
          get { return "FileSystemModule.IconFile"; }
       }
       public override string NodeCaption
       {
          get { return FileInfo.Name; }
       }

       public override bool EqualsTo(ItemData obj)
       {
          FileNodeData e = (FileNodeData)obj;
          // Identity rests on the file path alone, so two files with the same path on different
          // servers compare equal; obj must be a FileNodeData.
          return FileInfo.Path == e.FileInfo.Path;  
       }

       public override int GetHashCodeDict()
       {
          // Built from the same path that EqualsTo compares, with the type hash added.
          return FileInfo.Path.GetHashCode() ^ GetType().GetHashCode();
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
          get { return FileInfo.Path; }
       }

       public bool IsEditable
       {
          get { return false; }
       }
    }
}
