/*
 * Folder-picker view model for local devices that creates its own folder tree and fills in the
 * base dialog's hooks. Add folder saves a new folder for the selected directory node and inserts
 * it under that node. OK copies the node's path into SelectedPath and closes with true, while
 * cancel closes with false.
 */
using System.IO;
using GARVOLIX.Client.FileSystemBrowser.Local;
using GARVOLIX.ViewModels.FileBrowserDialog.Module.LocalBrowser;
using GARVOLIX.ViewModels.FileBrowserDialog.Module.LocalBrowser.Data;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.FileBrowserDialog.Local
{
    /// <summary>
    /// Контрол формы выбора папки, для локальных устройств
    /// </summary>
    public class FolderBrowserDialogLocalControlVm : FolderBrowserDialogControlVmBase, IFolderBrowserDialogLocalControlVm
    {
        #region Constructors

        /// <summary>
        /// ctor
        /// </summary>
        public FolderBrowserDialogLocalControlVm()
        {
           _treeViewControlVm = new TreeViewFolderBrowserDialogVm();
        }

        #endregion Constructors

        #region TreeViewControlVm Members

        /// <summary>
        /// Можно ли доавить папку
        /// </summary>
        /// <returns></returns>
        protected override bool CanAddFolderInternal()
        {
            // Both checks are needed: the node data must implement IDirectoryEditable and also
            // report IsEditable, so a directory that is not editable disables the command.
            return _treeViewControlVm.SelectedNodeData is IDirectoryEditable && ((IDirectoryEditable)_treeViewControlVm.SelectedNodeData).IsEditable;
        }

        /// <summary>
        /// Добавление папки
        /// </summary>
        protected override void AddFolderInternal()
        {
            if (_treeViewControlVm.SelectedNodeViewData == null)
                return;
            var selectedNode = _treeViewControlVm.SelectedNodeViewData;
            var provider = selectedNode.ProviderData;
            var node = _treeViewControlVm.SelectedNodeData as IDirectoryNode;
            if (node == null)
                return;
            // The folder is built from the selected node's own name and path and marked IsCreated;
            // the instance returned by Save replaces it before it is wrapped in node data.
            var folder = new clFolder(node.Name, node.Path) { IsCreated = true };
            folder = folder.Save();
            var data = new FolderNodeData(folder);
            // The new node reuses the selected node's provider, starts collapsed with a fake node,
            // and hangs under the selected node through Parent.
            var nodeViewData = new NodeViewData(data, provider, NodeStatus.CollapsedWithFakeNode)
                {
                    Parent = _treeViewControlVm.SelectedNodeViewData,
                    IsReadOnly = false
                };
            _treeViewControlVm.AddOrUpdate(nodeViewData);
            // If the parent is already open, the new node itself is expanded; otherwise only the
            // parent is expanded.
            if (_treeViewControlVm.SelectedNodeViewData.IsExpanded)
                nodeViewData.IsExpanded = true;
            else
                _treeViewControlVm.SelectedNodeViewData.IsExpanded = true;
        }
        #endregion
        #region FolderBrowserDialogControlVmBase Members

        /// <summary>
        /// Можно ли  сохранить диск или папку
        /// </summary>
        /// <returns></returns>
        protected override bool CanOkInternal()
        {
            // Only folder and network share nodes enable OK; any other node type leaves it
            // disabled.
            return _treeViewControlVm.SelectedNodeData is FolderNodeData || _treeViewControlVm.SelectedNodeData is NetworkComputerShareNodeData;
        }

        /// <summary>
        /// Сохранение выбранного пути
        /// </summary>
        protected override void OkInternal()
        {
            // Cleared first, so with no selection the method returns without closing the window,
            // and a selection that is not an IDirectoryNode closes the window with an empty path.
            SelectedPath = string.Empty;
            if (_treeViewControlVm.SelectedNodeData == null)
                return;
            var node = _treeViewControlVm.SelectedNodeData as IDirectoryNode;
            if (node != null)
                SelectedPath = node.Path;
            
            RaiseCloseWindow(true);
        }

        /// <summary>
        /// Отмена
        /// </summary>
        protected override void CancelInternal()
        {
            RaiseCloseWindow(false);
        }

        /// <summary>
        /// Обновление дерева
        /// </summary>
        public void Initialization()
        {
            LoadTree();
        }

        #endregion

        #region IFolderBrowserDialogControlVmBase Members

        /// <summary>
        /// Инициализация дерева
        /// </summary>
        public override void LoadTree()
        {
            var tc = new TreeCreateParameters();
            // A fresh default TreeCreateParameters is used on every call, and the returned value
            // is not waited on.
            _treeViewControlVm.RefreshAsync(tc);
        }

        #endregion
    }
}
