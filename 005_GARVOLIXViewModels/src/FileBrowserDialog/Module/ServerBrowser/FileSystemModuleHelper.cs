/*
 * Builds the lists of NodeViewData that fill a server-side file-system tree, with one static
 * method for each tree level: the desktop root, the computer and network roots, drives, network
 * groups, the computers in a group, the shares on a computer, and folder contents. Each method
 * fetches items for the given clConfigServer through the client classes, wraps each item in a
 * node-data object and pairs it with the caller's NodeProviderData. Nodes that can have children
 * start as CollapsedWithFakeNode, so they show as expandable until a later call loads their
 * children. The level methods rethrow failures as BusinessLogicException, except that GetDrives
 * swallows UnauthorizedAccessException; the GetFilesAndDir overloads let exceptions propagate
 * unwrapped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GARVOLIX.Client;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.FileSystemBrowser.Server;
using GARVOLIX.Exceptions;
using GARVOLIX.ViewModels.FileBrowserDialog.Module.ServerBrowser.Data;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

// ReSharper disable CheckNamespace

namespace GARVOLIX.ViewModels.FileBrowserDialog.Module.ServerBrowser
{
	public static class FileSystemModuleHelper
	{
		/// <summary>
		/// Returns a one-element list holding the desktop node, whose path is resolved on the
		/// server through clFolder.GetDesktopPath before the node is built.
		/// </summary>
		public static List<NodeViewData> GetDesktopRoot(clConfigServer server, NodeProviderData providerData)
		{
			var nodes = new List<NodeViewData>();
			try
			{
				var nodeData = new DesktopNodeData(server, clFolder.GetDesktopPath(server));
				var nodeViewData = new NodeViewData(nodeData, providerData, NodeStatus.CollapsedWithFakeNode);
				nodes.Add(nodeViewData);
			}
			catch (Exception ex)
			{
				// Only the message text is passed to BusinessLogicException, so the original
				// exception object is not handed on.
				throw new BusinessLogicException(ex.Message);
			}
			return nodes;
		}

		/// <summary>
		/// Returns exactly two top-level nodes in a fixed order: the server's computer node first,
		/// then the network node, which is built without a server.
		/// </summary>
		public static List<NodeViewData> Get2Level(clConfigServer server, NodeProviderData providerData)
		{
			var nodes = new List<NodeViewData>();
			try
			{
				var nodeData = new ComputerNodeData(server);
				var nodeViewData = new NodeViewData(nodeData, providerData, NodeStatus.CollapsedWithFakeNode);
				nodes.Add(nodeViewData);

				var networkNodeData = new NetworkNodeData();
				var networkNodeViewData = new NodeViewData(networkNodeData, providerData, NodeStatus.CollapsedWithFakeNode);
				nodes.Add(networkNodeViewData);
			}
			catch (Exception ex)
			{
				throw new BusinessLogicException(ex.Message);
			}
			return nodes;
		}

		public static List<NodeViewData> GetDrives(clConfigServer server, NodeProviderData providerData)
		{
			var nodes = new List<NodeViewData>();
			try
			{
				// If listing the drives or building a drive node throws
				// UnauthorizedAccessException, the empty catch below returns the nodes added so
				// far instead of failing; that list is empty if GetAll itself threw.
				var drivers = clDriver.GetAll(server);
				foreach (var driver in drivers)
				{
					var nodeData = new DriveNodeData(server, driver);
					var nodeViewData = new NodeViewData(nodeData, providerData, NodeStatus.CollapsedWithFakeNode);
					nodes.Add(nodeViewData);
				}
			}
			catch (UnauthorizedAccessException)
			{
			}
			catch (Exception ex)
			{
				throw new BusinessLogicException(ex.Message);
			}
			return nodes;
		}

		public static List<NodeViewData> GetNetworkGroup(clConfigServer server, NodeProviderData providerData)
		{
			var nodes = new List<NodeViewData>();
			try
			{
				// One node is added per group returned for this server, in the order they come
				// back.
				var groups = clNetworkGroup.GetAll(server);
				foreach (var group in groups)
				{
					var nodeData = new NetworkGroupNodeData(server, group);
					var nodeViewData = new NodeViewData(nodeData, providerData, NodeStatus.CollapsedWithFakeNode);
					nodes.Add(nodeViewData);
				}
			}
			catch (Exception ex)
			{
				throw new BusinessLogicException(ex.Message);
			}
			return nodes;
		}

		public static List<NodeViewData> GetNetworkComputers(NetworkGroupNodeData groupNodeData, NodeProviderData providerData)
		{
			var nodes = new List<NodeViewData>();
			try
			{
				// The server is taken from the parent group node, so the child computer nodes stay
				// bound to the same server as their parent.
				var computers = clNetworkComputer.GetAll(groupNodeData.Server, groupNodeData.Group);
				foreach (var computer in computers)
				{
					var nodeData = new NetworkComputerNodeData(groupNodeData.Server, computer);
					var nodeViewData = new NodeViewData(nodeData, providerData, NodeStatus.CollapsedWithFakeNode);
					nodes.Add(nodeViewData);
				}
			}
			catch (Exception ex)
			{
				throw new BusinessLogicException(ex.Message);
			}
			return nodes;
		}

		public static List<NodeViewData> GetNetworkComputerShares(NetworkComputerNodeData compNodeData, NodeProviderData providerData)
		{
			var nodes = new List<NodeViewData>();
			try
			{
				// The server and computer come from the parent node, so the share nodes refer to
				// the same server as the computer node they expand.
				var shares = clNetworkComputerShare.GetAll(compNodeData.Server, compNodeData.Computer);
				foreach (var share in shares)
				{
					var nodeData = new NetworkComputerShareNodeData(compNodeData.Server, share);
					var nodeViewData = new NodeViewData(nodeData, providerData, NodeStatus.CollapsedWithFakeNode);
					nodes.Add(nodeViewData);
				}
			}
			catch (Exception ex)
			{
				throw new BusinessLogicException(ex.Message);
			}
			return nodes;
		}

		/// <summary>
		/// Shared worker that appends to the caller's list: all subfolders first, then all files,
		/// each kept in the order the server returned them.
		/// </summary>
		private static void GetFilesAndDir(NodeProviderData providerData, clFolder folderFromServer, List<NodeViewData> result)
		{
			foreach (var folder in folderFromServer.Folders)
			{
				// Properties are loaded for each subfolder before its node is built and before its
				// own Folders are checked.
				folder.LoadProperties();
				var nodeData = new FolderNodeData(folder.Server, folder);
				// The status depends only on subfolders. A folder with no subfolders gets
				// NodeStatus.Empty and shows no expander, even if it contains files.
				var nodeStatus = folder.Folders.Any() ? NodeStatus.CollapsedWithFakeNode : NodeStatus.Empty;
				// Folder nodes built here are read-only. New folders created in
				// FolderBrowserDialogServerControlVm are added with IsReadOnly false instead.
				var nodeViewData = new NodeViewData(nodeData, providerData, nodeStatus)
									{
										IsReadOnly = true
									};
				result.Add(nodeViewData);

			}

			foreach (var file in folderFromServer.Files)
			{
				var nodeData = new FileNodeData(file.Server, file);
				// Files are added with CollapsedWithFakeNode, the same status used for expandable
				// container nodes.
				var nodeViewData = new NodeViewData(nodeData, providerData, NodeStatus.CollapsedWithFakeNode);
				result.Add(nodeViewData);
			}
		}

		/// <summary>
		/// Each overload differs only in how it fetches the folder: by share path, desktop,
		/// my-documents, drive path or folder path. Each then delegates to the private worker, with
		/// no try/catch around the server call.
		/// </summary>
		public static List<NodeViewData> GetFilesAndDir(NetworkComputerShareNodeData nodeData, NodeProviderData providerData)
		{
			var nodes = new List<NodeViewData>();
			var folderFromServer = clFolder.GetFolderInfo(nodeData.Server, nodeData.FolderShare.Path);
			GetFilesAndDir(providerData, folderFromServer, nodes);
			return nodes;
		}

		public static List<NodeViewData> GetFilesAndDir(DesktopNodeData nodeData, NodeProviderData providerData)
		{
			var nodes = new List<NodeViewData>();
			// The desktop contents are fetched directly through GetDesktopInfo rather than by a
			// stored path.
			var folderFromServer = clFolder.GetDesktopInfo(nodeData.Server);
			GetFilesAndDir(providerData, folderFromServer, nodes);
			return nodes;
		}

		public static List<NodeViewData> GetFilesAndDir(DocumentNodeData nodeData, NodeProviderData providerData)
		{
			var nodes = new List<NodeViewData>();
			// The my-documents contents are fetched by server alone; the node supplies no path of
			// its own.
			var folderFromServer = clFolder.GetMyDocumentInfo(nodeData.Server);
			GetFilesAndDir(providerData, folderFromServer, nodes);
			return nodes;
		}

		public static List<NodeViewData> GetFilesAndDir(DriveNodeData nodeData, NodeProviderData providerData)
		{
			var nodes = new List<NodeViewData>();
			var folderServer = clFolder.GetFolderInfo(nodeData.Server, nodeData.DriveInfo.Path);
			GetFilesAndDir(providerData, folderServer, nodes);
			return nodes;
		}

		public static List<NodeViewData> GetFilesAndDir(FolderNodeData nodeData, NodeProviderData providerData)
		{
			var nodes = new List<NodeViewData>();
			var folderServer = clFolder.GetFolderInfo(nodeData.Server, nodeData.Folder.Path);
			GetFilesAndDir(providerData, folderServer, nodes);
			return nodes;
		}
	}
}
