/*
 * Starts drag-and-drop from a WPF tree view using the caller's list of selected nodes. The
 * constructor hooks the tree's preview mouse-down and mouse-move events. Mouse-down records the
 * start point; a move with the left button held beyond the system drag distance, over a TextBlock
 * or Path, calls StartDrag. StartDrag checks the selection and permissions, then runs a blocking
 * DoDragDrop with the nodes wrapped in a NodeDataObject. Dispose detaches both handlers.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using GARVOLIX.ViewModels.Surveillance;
using GARVOLIX.ViewModels.TreeViewControl.Module.DriversDeviceTime.Data;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;

#endregion

namespace GARVOLIX.ViewModels.TreeViewControl.Helpers
{
    internal class DragDropHelper : IDragSource, IDisposable
    {
        private readonly List<NodeViewData> _selectedItems = new List<NodeViewData>();

        private readonly TreeView _treeView;

        private Point _startPoint;

        public DragDropHelper(TreeView treeView, List<NodeViewData> selectedItems)
        {
            _treeView = treeView;
            _treeView.PreviewMouseLeftButtonDown += tree_PreviewMouseLeftButtonDown;
            _treeView.PreviewMouseMove += treeView_PreviewMouseMove;
            // The caller's list is stored by reference, so later changes to the selection are seen
            // at drag time; the empty list from the field initializer is replaced.
            _selectedItems = selectedItems;
        }

        private void tree_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Position relative to the root of the visual tree, the same reference the move
            // handler uses.
            _startPoint = e.GetPosition(null);
        }

        private void treeView_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Point mousePos = e.GetPosition(null);

                IInputElement source = e.Device.Target;

                // Если смещение мыши превысило значение SystemParameters.MinimumHorizontalDragDistance
                // то начинаем операцию drag-and-drop
                if ((Math.Abs(mousePos.X - _startPoint.X) > SystemParameters.MinimumHorizontalDragDistance ||
                     Math.Abs(mousePos.Y - _startPoint.Y) > SystemParameters.MinimumVerticalDragDistance) &&
                    !IsOnScrollBar(source))
                {
                    StartDrag(e);
                }
            }
        }

        private static bool IsOnScrollBar(object obj)
        {
            // True for anything other than a TextBlock or Path, so a drag starts only when the
            // pointer is over one of those two element types.
            return !(obj is TextBlock || obj is Path);
        }

        private void StartDrag(MouseEventArgs e)
        {
            // No drag for a null or empty selection, without surveillance edit rights, or when any
            // selected node carries ChannelNodeData.
            if ((_selectedItems == null || _selectedItems.Count == 0) || 
                !ViewModels.Helpers.UserSecurityOperationsHelper.IsSurveillanceEditAvailable ||
                _selectedItems.Any(node=>node.NodeData is ChannelNodeData))

                return;

            if (!IsEnableDnD()) return;

            NodeDataObject nodeData = new NodeDataObject(_selectedItems);

            DragDrop.DoDragDrop(_treeView, nodeData, DragDropEffects.All);
        }

        /// <summary>
        /// Проверка - перетаскиваемые элементы - драг-н-дроп элементы или нет
        /// </summary>
        private bool IsEnableDnD()
        {
            // Passes when at least one selected node supports playback, channel or drag-drop data.
            return _selectedItems.Any(
                       node =>
                       node.NodeData is INodeDataPlay || node.NodeData is INodeChannel || node.NodeData is INodeDragDrop);
        }


        #region Implementation of IDisposable

        public void Dispose()
        {
            _treeView.PreviewMouseLeftButtonDown -= tree_PreviewMouseLeftButtonDown;
            _treeView.PreviewMouseMove -= treeView_PreviewMouseMove;
        }

        #endregion
    }
}
