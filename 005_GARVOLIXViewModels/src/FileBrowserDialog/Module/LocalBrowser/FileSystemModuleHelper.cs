/*
 * Builds the lists of tree nodes that the local file browser shows at each level: the desktop
 * root, the computer and network entries, drives, network groups, their computers and shares, and
 * the folders and files inside a location. Each public method wraps every item from one source in
 * a node data object and a NodeViewData bound to the caller's provider data. Most nodes start as
 * CollapsedWithFakeNode, a placeholder child that lets the tree show an expander before the real
 * children are fetched by a later call here. Source failures are rethrown as
 * BusinessLogicException, except in the GetFilesAndDir overloads, which let exceptions pass
 * through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client;
using GARVOLIX.Client.FileSystemBrowser.Local;
using GARVOLIX.Exceptions;
using GARVOLIX.ViewModels.FileBrowserDialog.Module.LocalBrowser.Data;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.Utils;

namespace GARVOLIX.ViewModels.FileBrowserDialog.Module.LocalBrowser
{
    public static class FileSystemModuleHelper
    {
        public static List<NodeViewData> GetDesktopRoot(NodeProviderData providerData)
        {
            try
            {
                // The desktop root is built from the desktop path alone, and the returned list
                // always has exactly one node.
                var desktopNodeData = new DesktopNodeData(clFolder.GetDesktopPath());

                var nodeView = new NodeViewData(desktopNodeData, providerData, NodeStatus.CollapsedWithFakeNode);

                return new List<NodeViewData>
                {
                    nodeView
                };
            }
            catch (Exception ex)
            {
                // Only the message is carried over, so the original exception type and stack trace
                // are lost to callers.
                throw new BusinessLogicException(ex.Message);
            }
        }

        #region Local
        /// <summary>
        /// Returns exactly two nodes in a fixed order: the computer node first, then the network
        /// node.
        /// </summary>
        public static List<NodeViewData> Get2Level(NodeProviderData providerData)
        {
            try
            {
                var result = new List<NodeViewData>();

                var computerMachineNodeData = new ComputerNodeData();
                NodeViewData computerMachineNodeView = new NodeViewData(computerMachineNodeData, providerData, NodeStatus.CollapsedWithFakeNode);
                result.Add(computerMachineNodeView);


                var networkNodeData = new NetworkNodeData();
                var networkNodeView = new NodeViewData(networkNodeData, providerData, NodeStatus.CollapsedWithFakeNode);
                result.Add(networkNodeView);

                return result;
            }
            catch (Exception ex)
            {
                throw new BusinessLogicException(ex.Message);
            }
        }
        #endregion

        public static List<NodeViewData> GetDrives(NodeProviderData providerData)
        {
            var result = new List<NodeViewData>();

            try
            {
                // Each drive becomes one expandable node, in the order clDriver.GetAll yields
                // them.
                foreach (var driver in clDriver.GetAll())
                {
                    var nodeData = new DriveNodeData(driver);

                    var nodeView = new NodeViewData(nodeData, providerData, NodeStatus.CollapsedWithFakeNode);
                    result.Add(nodeView);
                }
            }
            catch (UnauthorizedAccessException)
            {
                //Nothing. Доступ запрещен, нечего отображать
            }
            catch (Exception ex)
            {
                throw new BusinessLogicException(ex.Message);
            }

            // If access is denied partway through, the drives added before the failure are
            // returned without error, so the list may be empty.
            return result;
        }

        #region Network
        public static List<NodeViewData> GetNetworkGroup(NodeProviderData providerData)
        {
            var result = new List<NodeViewData>();

            try
            {
                // Unlike GetDrives, an access error here is not swallowed but wrapped like any
                // other exception.
                foreach (var group in clNetworkGroup.GetAll())
                {
                    var nodeData = new NetworkGroupNodeData(group);

                    var nodeView = new NodeViewData(nodeData, providerData, NodeStatus.CollapsedWithFakeNode);
                    result.Add(nodeView);
                }
            }
            catch (Exception ex)
            {
                throw new BusinessLogicException(ex.Message);
            }

            return result;
        }

        public static List<NodeViewData> GetNetworkComputers(NetworkGroupNodeData groupNodeData, NodeProviderData providerData)
        {
            var result = new List<NodeViewData>();

            try
            {
                // A null groupNodeData throws NullReferenceException inside the try block, so it
                // also surfaces as BusinessLogicException.
                foreach (var comp in clNetworkComputer.GetAll(groupNodeData.Group))
                {
                    var nodeData = new NetworkComputerNodeData(comp);

                    var nodeView = new NodeViewData(nodeData, providerData, NodeStatus.CollapsedWithFakeNode);
                    result.Add(nodeView);
                }
            }
            catch (Exception ex)
            {
                throw new BusinessLogicException(ex.Message);
            }

            return result;
        }

        public static List<NodeViewData> GetNetworkComputerShares(NetworkComputerNodeData compNodeData, NodeProviderData providerData)
        {
            var result = new List<NodeViewData>();

            try
            {
                foreach (var share in clNetworkComputerShare.GetAll(compNodeData.Computer))
                {
                    var nodeData = new NetworkComputerShareNodeData(share);

                    var nodeView = new NodeViewData(nodeData, providerData, NodeStatus.CollapsedWithFakeNode);
                    result.Add(nodeView);
                }
            }
            catch (Exception ex)
            {
                throw new BusinessLogicException(ex.Message);
            }

            return result;
        }
        #endregion

        #region GetFilesAndDir
        /// <summary>
        /// Shared worker that appends to the caller's list: all subfolders first, then all files,
        /// so folders always precede files in the result.
        /// </summary>
        private static void GetFilesAndDir(NodeProviderData providerData, clFolder folderFromServer, List<NodeViewData> result)
        {
            foreach (var folder in folderFromServer.Folders)
            {
                // Properties are loaded before the subfolder check below reads folder.Folders.
                folder.LoadProperties();

                var nodeData = new FolderNodeData(folder);
                // Only subfolders are counted, so a folder holding just files, or nothing, gets
                // plain Collapsed and shows no expander; a folder with one subfolder gets the
                // placeholder.
                var nodeStatus = folder.Folders.Any() ? NodeStatus.CollapsedWithFakeNode : NodeStatus.Collapsed;
                // IsReadOnly is set for folder nodes only; file nodes below keep the NodeViewData
                // default.
                var nodeView = new NodeViewData(nodeData, providerData, nodeStatus)
                {
                    IsReadOnly = true
                };
                result.Add(nodeView);
            }

            foreach (var file in folderFromServer.Files)
            {
                var nodeData = new FileNodeData(file);

                // Files get the same placeholder status as drives and shares, even though the
                // worker never lists children for a file.
                var nodeView = new NodeViewData(nodeData, providerData, NodeStatus.CollapsedWithFakeNode);
                result.Add(nodeView);
            }
        }

        /// <summary>
        /// None of the GetFilesAndDir overloads catches anything, so errors from clFolder reach the
        /// caller unwrapped.
        /// </summary>
        public static List<NodeViewData> GetFilesAndDir(NetworkComputerShareNodeData nodeData, NodeProviderData providerData)
        {
            var result = new List<NodeViewData>();

            var folderFromServer = clFolder.GetFolderInfo(nodeData.FolderShare.Path, false);
            GetFilesAndDir(providerData, folderFromServer, result);

            return result;
        }

        public static List<NodeViewData> GetFilesAndDir(DesktopNodeData nodeData, NodeProviderData providerData)
        {
            var result = new List<NodeViewData>();

            // The desktop contents come from clFolder.GetDesktopInfo, not from a path stored on
            // nodeData.
            var desktopInfo = clFolder.GetDesktopInfo();
            GetFilesAndDir(providerData, desktopInfo, result);

            return result;
        }

        public static List<NodeViewData> GetFilesAndDir(DocumentNodeData nodeData, NodeProviderData providerData)
        {
            var result = new List<NodeViewData>();

            // Likewise, the documents contents are read from clFolder.GetMyDocumentInfo regardless
            // of nodeData.
            var documentInfo = clFolder.GetMyDocumentInfo();
            GetFilesAndDir(providerData, documentInfo, result);

            return result;
        }

        public static List<NodeViewData> GetFilesAndDir(DriveNodeData nodeData, NodeProviderData providerData)
        {
            var result = new List<NodeViewData>();

            // The drive's path is read with the same false flag as shares and folders, so all
            // three are listed the same way.
            var folderFromServer = clFolder.GetFolderInfo(nodeData.DriveInfo.Path, false);
            GetFilesAndDir(providerData, folderFromServer, result);

            return result;
        }

        public static List<NodeViewData> GetFilesAndDir(FolderNodeData nodeData, NodeProviderData providerData)
        {
            var result = new List<NodeViewData>();

            // Expanding a folder calls this overload again on its path, which is how the tree
            // descends one level per expansion.
            var folderFromServer = clFolder.GetFolderInfo(nodeData.Folder.Path, false);
            GetFilesAndDir(providerData, folderFromServer, result);

            return result;
        }
        #endregion
    }
}
