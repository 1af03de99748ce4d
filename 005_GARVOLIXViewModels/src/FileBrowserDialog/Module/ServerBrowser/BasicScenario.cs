/*
 * Produces the child nodes of one tree node for a server file browser. The server comes from the
 * tree-creation parameters. The kind of the parent node's data picks which FileSystemModuleHelper
 * call fills the list, and each call gets the parent's data or the server, plus the shared
 * provider data. The result comes back as an observable collection, which is empty when no server
 * is set or when no branch matches the node kind.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using GARVOLIX.Client.Configs;
using GARVOLIX.ViewModels.FileBrowserDialog.Module.ServerBrowser.Data;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.FileBrowserDialog.Module.ServerBrowser
{
   public class BasicScenario : NodeProviderBase
   {
      public override ObservableCollection<NodeViewData> GetNodes(NodeViewData nodeViewData)
      {
         List<NodeViewData> nodes = new List<NodeViewData>();

         NodeProviderData providerData = nodeViewData.ProviderData;
         // The server is looked up under a fixed key in the parameters the tree was created with,
         // and every branch below depends on it.
         clConfigServer server = providerData.TreeCreateParameters.GetParameter<clConfigServer>("FileSystemModule.SelectedServer");


         // Запрос корневых каталогов
         if (server == null)
            return new ObservableCollection<NodeViewData>();

         // The root gets the server's second-level nodes, Computer lists drives, Network lists
         // groups, a group lists its computers and a computer lists its shares.
         if (nodeViewData.NodeData is RootNodeData)
         {
            nodes.AddRange(FileSystemModuleHelper.Get2Level(server, providerData));
         }
         else
            if (nodeViewData.NodeData is DesktopNodeData)
            {
               // Desktop, Document, share, drive and folder nodes all list the files and
               // directories under their own location.
               nodes.AddRange(FileSystemModuleHelper.GetFilesAndDir((DesktopNodeData) nodeViewData.NodeData, providerData));
            }
            else
               if (nodeViewData.NodeData is DocumentNodeData)
               {
                  nodes.AddRange(FileSystemModuleHelper.GetFilesAndDir((DocumentNodeData) nodeViewData.NodeData, providerData));
               }
               else
                  if (nodeViewData.NodeData is ComputerNodeData)
                  {
                     nodes.AddRange(FileSystemModuleHelper.GetDrives(server, providerData));
                  }
                  else
                     if (nodeViewData.NodeData is NetworkNodeData)
                     {
                        nodes.AddRange(FileSystemModuleHelper.GetNetworkGroup(server, providerData));
                     }
                     else
                        if (nodeViewData.NodeData is NetworkGroupNodeData)
                        {
                           nodes.AddRange(FileSystemModuleHelper.GetNetworkComputers((NetworkGroupNodeData)nodeViewData.NodeData, providerData));
                        }
                        else
                           if (nodeViewData.NodeData is NetworkComputerNodeData)
                           {
                              nodes.AddRange(FileSystemModuleHelper.GetNetworkComputerShares((NetworkComputerNodeData)nodeViewData.NodeData, providerData));
                           }
                           else
                              if (nodeViewData.NodeData is NetworkComputerShareNodeData)
                              {
                                 nodes.AddRange(FileSystemModuleHelper.GetFilesAndDir((NetworkComputerShareNodeData) nodeViewData.NodeData, providerData));
                              }
                              else
                                 if (nodeViewData.NodeData is DriveNodeData)
                                 {
                                    nodes.AddRange(FileSystemModuleHelper.GetFilesAndDir((DriveNodeData) nodeViewData.NodeData, providerData));
                                 }
                                 else
                                    if (nodeViewData.NodeData is FolderNodeData)
                                    {
                                       nodes.AddRange(FileSystemModuleHelper.GetFilesAndDir((FolderNodeData)nodeViewData.NodeData, providerData));
                                    }


         // A node kind that no branch matches, such as FileNodeData, leaves the list empty, so
         // that node gets no children.
         return (nodes).ToObservableCollection();
      }

      /// <summary>
      /// Fixed identifier of this scenario.
      /// </summary>
      public override string ID
      {
         get { return "ServerFileSystemModule.ActionScenario"; }
      }
   }
}
