/*
 * Supplies the children of a node when the local file-system tree expands it. GetNodes checks the
 * runtime type of the parent's NodeData and calls the matching FileSystemModuleHelper method with
 * the parent's provider data. Root, Computer and Network nodes pass only that provider data.
 * Group, computer, share, desktop, document, drive and folder nodes also pass themselves, so the
 * helper knows which item to list. FileSystemModule creates a new instance on each GetNodeProvider
 * call.
 */
using GARVOLIX.MarshalObjects;
using GARVOLIX.ViewModels.FileBrowserDialog.Module.LocalBrowser.Data;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using System.Collections.Generic;

namespace GARVOLIX.ViewModels.FileBrowserDialog.Module.LocalBrowser
{
    public class BasicScenario : NodeProviderBase
    {
        #region properties
        /// <summary>
        /// Provider identifier; it is the module's ID "LocalFileSystemModule" with a suffix added,
        /// so the two can be told apart.
        /// </summary>
        public override string ID
        {
            get { return "LocalFileSystemModule.ActionScenario"; }
        }
        #endregion
        /// <summary>
        /// The if/else chain stops at the first matching type. Any type with no branch, such as
        /// FileNodeData or an unknown class, produces an empty collection rather than an exception.
        /// </summary>
        public override System.Collections.ObjectModel.ObservableCollection<NodeViewData> GetNodes(NodeViewData nodeViewData)
        {
            List<NodeViewData> nodeList = new List<NodeViewData>();

            // The parent's ProviderData is passed unchanged to every helper call below.
            NodeProviderData nodeProviderData = nodeViewData.ProviderData;
            

            //RootNodeData
            if (nodeViewData.NodeData is RootNodeData)
            {
                // Root, Computer and Network branches hand over only provider data, because none
                // of those node classes holds a path or item for the helper to use.
                nodeList.AddRange(FileSystemModuleHelper.Get2Level(nodeProviderData));
            }

            //DesktopNodeData
            else if (nodeViewData.NodeData is DesktopNodeData)
            {
                // The cast to the concrete type selects the GetFilesAndDir overload at compile
                // time. A cast that does not match the type checked just above would throw
                // InvalidCastException at run time.
                nodeList.AddRange(FileSystemModuleHelper.GetFilesAndDir((DesktopNodeData)nodeViewData.NodeData, nodeProviderData));
            }
            //DocumentNodeData
            else if (nodeViewData.NodeData is DocumentNodeData)
            {
                nodeList.AddRange(FileSystemModuleHelper.GetFilesAndDir((DocumentNodeData)nodeViewData.NodeData, nodeProviderData));
            }
            //ComputerNodeData
            else if (nodeViewData.NodeData is ComputerNodeData)
            {
                nodeList.AddRange(FileSystemModuleHelper.GetDrives(nodeProviderData));
            }
            //NetworkNodeData
            else if (nodeViewData.NodeData is NetworkNodeData)
            {
                nodeList.AddRange(FileSystemModuleHelper.GetNetworkGroup(nodeProviderData));
            }
            //NetworkGroupNodeData
            else if (nodeViewData.NodeData is NetworkGroupNodeData)
            {
                // The group node is passed along so the helper lists the computers of that group
                // only.
                nodeList.AddRange(FileSystemModuleHelper.GetNetworkComputers((NetworkGroupNodeData)nodeViewData.NodeData, nodeProviderData));
            }
            //NetworkComputerNodeData
            else if (nodeViewData.NodeData is NetworkComputerNodeData)
            {
                // Passing the computer node lets the helper list the shares of that one computer.
                nodeList.AddRange(FileSystemModuleHelper.GetNetworkComputerShares((NetworkComputerNodeData)nodeViewData.NodeData, nodeProviderData));
            }
            //NetworkComputerShareNodeData
            else if (nodeViewData.NodeData is NetworkComputerShareNodeData)
            {
                nodeList.AddRange(FileSystemModuleHelper.GetFilesAndDir((NetworkComputerShareNodeData)nodeViewData.NodeData, nodeProviderData));
            }
            //DriveInfo
            else if (nodeViewData.NodeData is DriveNodeData)
            {
                nodeList.AddRange(FileSystemModuleHelper.GetFilesAndDir((DriveNodeData)nodeViewData.NodeData, nodeProviderData));
            }
            //Folder
            else if (nodeViewData.NodeData is FolderNodeData)
            {
                nodeList.AddRange(FileSystemModuleHelper.GetFilesAndDir((FolderNodeData)nodeViewData.NodeData, nodeProviderData));
            }
            // Children are collected in a plain list and converted to an ObservableCollection in
            // one step at the end.
            return ListHelper.ToObservableCollection(nodeList);
        }
    }

}
