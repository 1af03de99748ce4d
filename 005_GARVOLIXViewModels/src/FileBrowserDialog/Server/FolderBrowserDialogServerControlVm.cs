/*
 * View model behind the server folder-browser dialog. It owns a TreeViewFolderBrowserDialogVm,
 * loads that tree for the server passed to Initialization, lets the user create a folder under the
 * selected node, and on OK returns the selected directory's path. Initialization must be called
 * before LoadTree, because LoadTree hands the stored server to the tree under the key
 * FileSystemModule.SelectedServer.
 */
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.FileSystemBrowser.Server;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using System;
using NodeDataBase = GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeDataBase;
using GARVOLIX.ViewModels.TreeViewControl;

// ReSharper disable CheckNamespace
namespace GARVOLIX.ViewModels.FileBrowserDialog.Server
{
	public class FolderBrowserDialogServerControlVm : FolderBrowserDialogControlVmBase, IFolderBrowserDialogServerControlVm
	{
		private clConfigServer _server;

		public FolderBrowserDialogServerControlVm()
		{
			_treeViewControlVm = new FileBrowserDialog.Module.ServerBrowser.TreeViewFolderBrowserDialogVm();
		}

		protected override bool CanAddFolderInternal()
		{
			// A folder can be added only when the selected node implements IDirectoryEditable and
			// reports IsEditable as true.
			return _treeViewControlVm.SelectedNodeData is FileBrowserDialog.Module.ServerBrowser.IDirectoryEditable && ((FileBrowserDialog.Module.ServerBrowser.IDirectoryEditable)_treeViewControlVm.SelectedNodeData).IsEditable;
		}

		protected override void AddFolderInternal()
		{
			if (_treeViewControlVm.SelectedNodeViewData == null)
				return;
			var nodeProviderData = _treeViewControlVm.SelectedNodeViewData.ProviderData;
			var selectedNode = _treeViewControlVm.SelectedNodeData as FileBrowserDialog.Module.ServerBrowser.IDirectoryNode;
			if (selectedNode == null)
				return;
			var server = selectedNode.Server;
			// The new folder gets the selected node's server and path and is marked IsCreated.
			// Save returns the instance that the new node then wraps.
			var folder = new clFolder(server)
						{
							IsCreated = true,
							Path = selectedNode.Path
						};
			folder = folder.Save();
			var nodeData = new FileBrowserDialog.Module.ServerBrowser.Data.FolderNodeData(server, folder);
			// The new node is parented to the current selection and left editable, unlike the
			// read-only folder nodes built by FileSystemModuleHelper.
			var newNode = new NodeViewData(nodeData, nodeProviderData, NodeStatus.CollapsedWithFakeNode)
							{
								Parent = _treeViewControlVm.SelectedNodeViewData,
								IsReadOnly = false
							};
			_treeViewControlVm.AddOrUpdate(newNode);
			// If the parent is already expanded, the new node itself is expanded; otherwise the
			// parent is expanded so the new node becomes visible.
			if (_treeViewControlVm.SelectedNodeViewData.IsExpanded)
				newNode.IsExpanded = true;
			else
				_treeViewControlVm.SelectedNodeViewData.IsExpanded = true;
		}

		protected override bool CanOkInternal()
		{
			// OK is enabled only for folder and share nodes; any other selected node type keeps it
			// disabled.
			return _treeViewControlVm.SelectedNodeData is FileBrowserDialog.Module.ServerBrowser.Data.FolderNodeData ||
					_treeViewControlVm.SelectedNodeData is FileBrowserDialog.Module.ServerBrowser.Data.NetworkComputerShareNodeData;
		}

		protected override void OkInternal()
		{
			// SelectedPath is cleared first, so it stays empty when the selection is not an
			// IDirectoryNode. With no selection at all, the window is not closed.
			SelectedPath = String.Empty;
			if (_treeViewControlVm.SelectedNodeData == null)
				return;
			var selectedNode = _treeViewControlVm.SelectedNodeData as FileBrowserDialog.Module.ServerBrowser.IDirectoryNode;
			if (selectedNode != null)
				SelectedPath = selectedNode.Path;
			RaiseCloseWindow(true);
		}

		protected override void CancelInternal()
		{
			RaiseCloseWindow(false);
		}

		public void Initialization(clConfigServer server)
		{
			_server = server;
			LoadTree();
		}

		public override void LoadTree()
		{
			var tcp = new TreeCreateParameters();
			tcp.Parameters.Add("FileSystemModule.SelectedServer", _server);
			_treeViewControlVm.RefreshAsync(tcp);
		}
	}
}
