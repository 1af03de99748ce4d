/*
 * Node data for the network entry of the tree, with a fixed icon key and caption and no data of
 * its own.
 */
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.FileBrowserDialog.Module.ServerBrowser.Data
{
   public class NetworkNodeData : NodeDataBase
   {
      public override string NodeImageKey
      {
         get { return "FileSystemModule.IconNetwork"; }
      }

      public override string NodeCaption
      {
         get { return FileSystemResource.Network; }
      }
   }
}
