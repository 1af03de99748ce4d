/*
 * Tree view model for configuring devices. It plugs the config-devices module and a lazily created
 * ConfigDevicesController into the base tree view model. When a node collapses, it clears the
 * check and multi-select flags of everything below that node and makes the collapsed node the only
 * selected item.
 */
using System.Windows;
using System.Windows.Controls;
using GARVOLIX.ViewModels.TreeViewControl.Controller;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.ConfigDevices
{
    public class ConfigDevicesPerimeterVm : TreeViewControlBaseVm
    {

        #region fields
        private ITreeController _controller;
        #endregion

        public ConfigDevicesPerimeterVm()
            : base(true)
        {
        }

        #region Realization TreeViewControlBaseVm
        protected override ModuleBase Module
        {
            // Each read builds a new ConfigDevicesModule; nothing is cached.
            get { return new ConfigDevicesModule(); }
        }
        #endregion


        #region PerimetersTreeVm
        protected override ITreeController GetController()
        {
            // Created on the first call and reused after that, so it holds the module instance
            // built at that first call.
            return _controller ?? (_controller = new ConfigDevicesController(this, Module));
        }
        #endregion

        #region events handlers treeView
        protected override void TreeView_CollapsedEvent(object sender, RoutedEventArgs e)
        {
            var item = e.OriginalSource as TreeViewItem;
            if (item != null)
            {
                // A header that is not NodeViewData throws InvalidCastException here.
                var treeNodeViewData = (NodeViewData)item.Header;
                // Descendant flags are cleared before the base collapse handling runs, so hidden
                // children no longer count as checked or multi-selected.
                ResetSelection(treeNodeViewData);
                base.TreeView_CollapsedEvent(sender, e);
                // The selection shrinks to just the collapsed node, which is marked multi-selected
                // so that it stands in for its hidden subtree.
                _selectedItems.Clear();
                treeNodeViewData.IsMultiSelect = true;
                _selectedItems.Add(treeNodeViewData);
            }
        }

        /// <summary>
        /// Recursively clears the multi-select and check flags on every descendant but not on the
        /// node itself; the recursion goes as deep as the tree.
        /// </summary>
        private void ResetSelection(NodeViewData nodeViewData)
        {
            foreach (var node in nodeViewData.Nodes)
            {
                node.IsMultiSelect = false;
                node.IsChecked = false;
                if (node.Nodes.Count > 0)
                {
                    ResetSelection(node);
                }
            }
        }

        #endregion
    }
}
