/*
 * Implements Ctrl-click, Shift-click, Ctrl+A and plain-click multi-selection over a WPF TreeView
 * whose top-level nodes are servers. A mouse-down preview resolves the clicked NodeViewData,
 * toggles its IsMultiSelect and then picks one of three selection routines from the node's marker
 * interface; a key-down preview handles Ctrl+A. Every routine edits the selected-items list handed
 * in by the owner, so the owner sees each change. SetSelectionItem,
 * SetSelectionItemMultiSelectTrue and SelectedAll usually end by invoking the owner's callback.
 * For Shift ranges, ShiftMultiselect first records the server and child indices of the anchor and
 * the clicked node in shared fields, which SelectOnOneServer and SelectOnServers then read.
 */
using System;
using System.Linq;
using System.Windows.Input;
using System.Collections.Generic;
using System.Windows.Controls;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;

namespace GARVOLIX.ViewModels.TreeViewControl.Helpers
{
    /// <summary>
    /// Содержит логику для множественного выбора устройств в TreeView для бордеро.
    /// Используется для movable nodes.
    /// </summary>
    internal class MultiSelectionHelper : IDisposable
    {
        private readonly TreeView _treeView;
        private readonly AsyncObservableCollection<NodeViewData> _nodes;
        private readonly Action _actionRaiseSelectedNodeChanged;
        /// <summary>
        /// Set by Ctrl+A. The next click made without Ctrl or Shift first clears the whole
        /// selection and resets this flag.
        /// </summary>
        private bool _isSelectedAll;

        private NodeViewData _lastSelected;  // устройство выделенное последним
        private NodeViewData _currentSelected;  // текущее выделенное устройство
        /// <summary>
        /// Node under the most recent mouse-down. Ctrl+A is ignored while this node is an
        /// INodeMultiSelectFalse node.
        /// </summary>
        private NodeViewData _item;
        /// <summary>
        /// Индекс устройства последнего выделенного.
        /// </summary>
        private int _lastSelectedIndex;
        /// <summary>
        /// Индекс устройства текущего выделенного.
        /// </summary>
        private int _currentSelectedIndex;
        /// <summary>
        /// Index of the last server met during a ShiftMultiselect walk; it is only meaningful while
        /// that walk runs.
        /// </summary>
        private int _currentServerIndex;

        /// <summary>
        /// Индекс сервера последнего выделенного устройства.
        /// </summary>
        private int _lastSelectedIndexServer;
        /// <summary>
        /// Индекс сервера текущего выделенного устройства.
        /// </summary>
        private int _currentSelectedIndexServer;

        private bool IsCtrlDown
        {
            get { return Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl); }
        }

        private bool IsShiftDown
        {
            get { return Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift); }
        }

        /// <summary>
        /// _selectedItems is replaced in the constructor by the owner's list. _unselectedItems
        /// holds channel or single-select nodes whose highlight is cleared on the next
        /// UnselectedItems call.
        /// </summary>
        private readonly List<NodeViewData> _selectedItems = new List<NodeViewData>();
        private readonly List<NodeViewData> _unselectedItems = new List<NodeViewData>();

        public MultiSelectionHelper(TreeView treeView, AsyncObservableCollection<NodeViewData> nodes, 
            List<NodeViewData> selectedItems, Action actionRaiseSelectedNodeChanged)
        {
            _treeView = treeView;
            _nodes = nodes;
            // Right-button presses are routed through the same handler as left-button presses, so
            // a right-click changes the selection as well.
            _treeView.PreviewMouseLeftButtonDown += _treeView_PreviewMouseLeftButtonDown;
            _treeView.PreviewMouseRightButtonDown += _treeView_PreviewMouseLeftButtonDown;
            _treeView.PreviewKeyDown += _treeView_PreviewKeyDown;
            // The owner's list is kept by reference, and the empty list from the field initializer
            // is discarded.
            _selectedItems = selectedItems;
            _actionRaiseSelectedNodeChanged = actionRaiseSelectedNodeChanged;
        }

        private void _treeView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Key repeats are ignored, so holding Ctrl+A selects only once.
            if (e.IsRepeat) return;
            if (IsCtrlDown && e.Key == Key.A)
            {
                if (_item != null && CheckNodeForINodeMultiSelectFalse(_item))
                    return;
                _isSelectedAll = true;
                SelectedAll(_nodes, true, true);
            }
        }

        private void _treeView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var item = TreeHelper.GetNodeViewData(e);
            if (item == null) return;
            _item = item;
            // A plain click after Ctrl+A starts from an empty selection. Ctrl- or Shift-clicks
            // instead extend the select-all result.
            if (_isSelectedAll && !IsCtrlDown && !IsShiftDown)
            {
                SelectedAll(_nodes, false, true);
                _isSelectedAll = false;
            }
            // The toggle happens before dispatch, and the routines read the new value. For
            // example, a Ctrl-click on a highlighted node sets it to false, and SetSelectionItem
            // then removes that node from the list.
            item.IsMultiSelect = !item.IsMultiSelect;

            // The single-select check comes first, so a node that implements both marker
            // interfaces is handled as single-select.
            if (CheckNodeForINodeMultiSelectFalse(item))
            {
                SetSelectionItemMultiSelectFalse(item);
            }
            else if (CheckNodeForINodeMultiSelectTrue(item))
            {
                SetSelectionItemMultiSelectTrue(item);
            }
            else
            {
                SetSelectionItem(item);    
            }      
        }

        private void UnselectedItems()
        {
            // Clears highlights that earlier clicks deferred. It runs at the start of the two
            // routines that rebuild the selection around one node.
            _unselectedItems.ForEach(selectedItem => selectedItem.IsMultiSelect = false);
            _unselectedItems.Clear();
        }

        private void GetCurrentSelectedItem(NodeViewData item)
        {
            // A channel stands for its parent device: the channel loses its highlight, and the
            // range end becomes the device.
            if (item.NodeData is INodeChannel)
            {
                item.IsMultiSelect = false;
                _currentSelected = item.Parent;
            }
            else
            {
                _currentSelected = item;
            }
        }

        private void GetLastSelectedItem(NodeViewData item)
        {
            if (item.NodeData is INodeChannel)
            {
                // The anchor channel is queued for un-highlighting rather than cleared now, and
                // its device becomes the anchor.
                _unselectedItems.Add(item);
                _lastSelected = item.Parent;
            }
            else
            {
                _lastSelected = item;
            }
        }

        private NodeViewData GetDeviceItem(NodeViewData item)
        {
            if (item.NodeData is INodeChannel)
            {
                item.IsMultiSelect = false;
                return item.Parent;
            }
            else
                return item;
        }

        public void SetSelectionItem(NodeViewData item)
        {
            // The Shift anchor is the most recently added list entry, not necessarily the node
            // clicked last.
            _lastSelected = _selectedItems.LastOrDefault();
            _currentSelected = item;

            if (_currentSelected == null) return;

            // Shift with nothing selected yet behaves like Ctrl and simply toggles the clicked
            // node.
            if (IsCtrlDown || (IsShiftDown && _lastSelected == null))
            {
                // Nodes that are neither INodeSelectCtrl nor INodeSelectShift can't join a Ctrl
                // selection. The toggle is undone and no callback is raised.
                if (!CheckNodeForMultiSelected(item))
                {
                    item.IsMultiSelect = false;
                    return;
                }

                // Drops any earlier entries that can't be multi-selected, such as a node picked by
                // a plain click, before the new node is added.
                RemoveNonMultiselect();

                if (item.IsMultiSelect && !_selectedItems.Contains(item))
                {
                    _selectedItems.Add(item);
                }
                else if (!item.IsMultiSelect)
                {
                    _selectedItems.Remove(item);
                }

                // Reapplies the highlight to every remaining entry.
                _selectedItems.ForEach(selectedItem => selectedItem.IsMultiSelect = true);
            }
            else if (IsShiftDown)
            {
                if (_lastSelected == null) return;

                // Range selection needs a server as the first top-level node. Otherwise nothing
                // changes and no callback is raised.
                if ((_nodes.Count <= 0) || (!(_nodes[0].NodeData is INodeServer)))
                    return;

                // Fills the index fields that the two range routines read; the same-server test
                // below compares the server indices it found.
                ShiftMultiselect(_nodes);

                if (_lastSelectedIndexServer == _currentSelectedIndexServer)
                {
                    SelectOnOneServer();
                }
                else
                {
                    SelectOnServers();
                }
            }
            else
            {
                // A plain click replaces the selection with the clicked node and turns its
                // highlight back on, even if the earlier toggle switched it off.
                _selectedItems.ForEach(selectedItem => selectedItem.IsMultiSelect = false);
                _selectedItems.Clear();
                _selectedItems.Add(item);
                item.IsMultiSelect = true;
            }

            if (_actionRaiseSelectedNodeChanged != null)
            {
                _actionRaiseSelectedNodeChanged();
            }
        }

        private void RemoveNonMultiselect()
        {
            var nonMultiSelItem = new List<NodeViewData>();
            foreach (var selectedItem in _selectedItems)
            {
                if (!CheckNodeForMultiSelected(selectedItem))
                {
                    selectedItem.IsMultiSelect = false;
                    nonMultiSelItem.Add(selectedItem);
                }
            }

            foreach (var nonMultiSelectItem in nonMultiSelItem)
            {
                _selectedItems.Remove(nonMultiSelectItem);
            }
        }

        private bool CheckNodeForMultiSelected(NodeViewData nodeViewData)
        {
            return nodeViewData.NodeData is INodeSelectCtrl || nodeViewData.NodeData is INodeSelectShift;
        }

        public void SetSelectionItemMultiSelectFalse(NodeViewData item)
        {
            // A single-select node clears every other entry. It is also queued in
            // _unselectedItems, so the next single-select or multi-select-true click un-highlights
            // it. This path raises no callback.
            _selectedItems.ForEach(selectedItem => selectedItem.IsMultiSelect = false);
            _selectedItems.Clear();

            UnselectedItems();

            item.IsMultiSelect = true;
            _unselectedItems.Add(item);
            _selectedItems.Add(item);
        }

        public void SetSelectionItemMultiSelectTrue(NodeViewData item)
        {
            UnselectedItems();

            if (_selectedItems.Count > 0)
            {
                // The last entry becomes the Shift anchor, mapped from a channel to its device.
                GetLastSelectedItem(_selectedItems.LastOrDefault());
            }
            if (IsCtrlDown)
            {
                // For a channel, its device is toggled: clicking a channel of an unlisted device
                // adds the device, and clicking a channel of a listed device removes it. For a
                // device, the new IsMultiSelect value decides whether it is added or removed.
                bool isChannel = item.NodeData is INodeChannel;
                var device = GetDeviceItem(item);
                if ((isChannel || item.IsMultiSelect) && !_selectedItems.Contains(device))
                {
                    _selectedItems.Add(device);
                }
                else if (isChannel || !item.IsMultiSelect)
                {
                    device.IsMultiSelect = false;
                    _selectedItems.Remove(device);
                }
                _selectedItems.ForEach(selectedItem => selectedItem.IsMultiSelect = true);
            }
            else if (IsShiftDown && _lastSelected != null)
            {
                // Maps a clicked channel to its device, so the range ends at a device.
                GetCurrentSelectedItem(item);
                if (_currentSelected == null) return;

                if ((_nodes.Count <= 0) || (!(_nodes[0].NodeData is INodeServer)))
                    return;

                ShiftMultiselect(_nodes);

                if (_lastSelectedIndexServer == _currentSelectedIndexServer)
                {
                    SelectOnOneServer();
                }
                else
                {
                    SelectOnServers();
                }
            }
            else
            {
                _selectedItems.ForEach(selectedItem => selectedItem.IsMultiSelect = false);
                _selectedItems.Clear();
                // The parent device is listed in place of the channel, and the channel is queued
                // for un-highlighting on a later click.
                if (item.NodeData is INodeChannel)
                {
                    _unselectedItems.Add(item);
                    _selectedItems.Add(item.Parent);
                }
                else
                {
                    _selectedItems.Add(item);
                    item.IsMultiSelect = true;
                }
            }

            if (_actionRaiseSelectedNodeChanged != null)
            {
                _actionRaiseSelectedNodeChanged();
            }
        }

        private void SelectOnOneServer()
        {
            // Both ends are under the same server, so every child between the two indices
            // inclusive is highlighted and added once. For example, anchor 5 and click 2 select
            // children 2 through 5.
            if (_lastSelectedIndex < _currentSelectedIndex)
            {
                for (int i = _lastSelectedIndex; i <= _currentSelectedIndex; i++)
                {
                    _nodes[_lastSelectedIndexServer].Nodes[i].IsMultiSelect = true;

                    if (!_selectedItems.Contains(_nodes[_lastSelectedIndexServer].Nodes[i]))
                    {
                         SelectedNodes(_lastSelectedIndexServer, i);
                    }
                }
            }
            else
            {
                for (int i = _currentSelectedIndex; i <= _lastSelectedIndex; i++)
                {
                    _nodes[_lastSelectedIndexServer].Nodes[i].IsMultiSelect = true;

                    if (!_selectedItems.Contains(_nodes[_lastSelectedIndexServer].Nodes[i]))
                    {
                        SelectedNodes(_lastSelectedIndexServer, i);
                    }
                }
            }
        }

        private void SelectOnServers()
        {
            // Anchor on the earlier server: its children from the anchor index to the end, the
            // clicked server's children from 0 to the click, and each server in between through
            // SelectedAllDevices. For example, anchor server 0 child 3 and click server 2 child 1
            // give server 0 children 3 and later, server 2 children 0 and 1, and all of server 1.
            if (_lastSelectedIndexServer < _currentSelectedIndexServer)
            {
                for (int i = _lastSelectedIndex; i < _nodes[_lastSelectedIndexServer].Nodes.Count; i++)
                {
                    _nodes[_lastSelectedIndexServer].Nodes[i].IsMultiSelect = true;

                    if (!_selectedItems.Contains(_nodes[_lastSelectedIndexServer].Nodes[i]))
                    {
                        SelectedNodes(_lastSelectedIndexServer, i);
                    }
                }

                for (int i = 0; i <= _currentSelectedIndex; i++)
                {
                    _nodes[_currentSelectedIndexServer].Nodes[i].IsMultiSelect = true;

                    if (!_selectedItems.Contains(_nodes[_currentSelectedIndexServer].Nodes[i]))
                    {
                        SelectedNodes(_currentSelectedIndexServer, i);
                    }
                }

                if (_lastSelectedIndexServer + 1 < _currentSelectedIndexServer)
                {
                    for(int i = _lastSelectedIndexServer + 1; i < _currentSelectedIndexServer; i++)
                    {
                        SelectedAllDevices(i);
                    }
                }
            }
            else
            {
                // Mirror case with the click on the earlier server: its children from the click
                // index to the end, then the anchor server's children from 0 to the anchor.
                for (int i = _currentSelectedIndex; i < _nodes[_currentSelectedIndexServer].Nodes.Count; i++)
                {
                    _nodes[_currentSelectedIndexServer].Nodes[i].IsMultiSelect = true;

                    if (!_selectedItems.Contains(_nodes[_currentSelectedIndexServer].Nodes[i]))
                    {
                        SelectedNodes(_currentSelectedIndexServer, i);
                    }
                }

                for (int i = 0; i <= _lastSelectedIndex; i++)
                {
                    _nodes[_lastSelectedIndexServer].Nodes[i].IsMultiSelect = true;

                    if (!_selectedItems.Contains(_nodes[_lastSelectedIndexServer].Nodes[i]))
                    {
                        SelectedNodes(_lastSelectedIndexServer, i);
                    }
                }

                if (_currentSelectedIndexServer + 1 < _lastSelectedIndexServer)
                {
                    for (int i = _currentSelectedIndexServer + 1; i < _lastSelectedIndexServer; i++)
                    {
                        SelectedAllDevices(i);
                    }
                }
            }
        }

        private void SelectedNodes(int indexServer, int numberNode)
        {
            // Callers check Contains first, so this doesn't add duplicate entries.
            _selectedItems.Add(_nodes[indexServer].Nodes[numberNode]);
        }

        /// <summary>
        /// Walks the whole tree; the last server met before a multi-select node or a device is taken
        /// as its server, so a server must come before its own devices in this walk.
        /// </summary>
        private void ShiftMultiselect(AsyncObservableCollection<NodeViewData> nodes)
        {
            if (nodes == null || nodes.Count == 0)
                return;

            foreach (var node in nodes)
            {
                if (node.NodeData is INodeServer)
                {
                    // For a top-level server this is its index into _nodes, which the range
                    // routines use as the server index.
                    _currentServerIndex = nodes.IndexOf(node);
                }

                if (node.NodeData is INodeMultiSelectTrue || node.NodeData is INodeDevice)
                {
                    // Positions are taken in the collection that holds the node, which is the
                    // server's child list for devices, multi-select ones or ordinary ones.
                    if (nodes.IndexOf(_lastSelected) >= 0)
                    {
                        _lastSelectedIndexServer = _currentServerIndex;
                        _lastSelectedIndex = nodes.IndexOf(_lastSelected);
                    }

                    if (nodes.IndexOf(_currentSelected) >= 0)
                    {
                        _currentSelectedIndexServer = _currentServerIndex;
                        _currentSelectedIndex = nodes.IndexOf(_currentSelected);
                    }
                }

                // Recursion is depth-first, so children are examined while _currentServerIndex
                // still names their enclosing server.
                ShiftMultiselect(node.Nodes);
            }
        }

        /// <summary>
        /// Only INodeSelectShift children are added; other children of the skipped servers stay
        /// unselected.
        /// </summary>
        private void SelectedAllDevices(int serverIndex)
        {
            foreach (var node in _nodes[serverIndex].Nodes)
            {
                if (node.NodeData is INodeSelectShift)
                {
                    node.IsMultiSelect = true;
                    if (!_selectedItems.Contains(node))
                    {
                        _selectedItems.Add(node);
                    }
                }
            }
        }

        private bool CheckNodeForINodeMultiSelectFalse(NodeViewData nodeViewData)
        {
            return nodeViewData.NodeData is INodeMultiSelectFalse;
        }

        private bool CheckNodeForINodeMultiSelectTrue(NodeViewData nodeViewData)
        {
            return nodeViewData.NodeData is INodeMultiSelectTrue;
        }

        private bool CheckNodeForINodeServer(NodeViewData nodeViewData)
        {
            return nodeViewData.NodeData is INodeServer;
        }

        /// <summary>
        /// Необходимо, когда из бордеро убрали устройство, обновляем список выделенных устройств.
        /// </summary>
        public void RefreshSelection()
        {
            if (_selectedItems.Count == 0) return;

            var items = new List<NodeViewData>();
            var itemsForRemove = new List<NodeViewData>();

            foreach (var selected in _selectedItems)
            {
                // items is shared across loop iterations and keeps growing. An entry survives only
                // if a node with the same runtime type that Equals it still exists somewhere in
                // the tree.
                GetNodesByType(items, _nodes, selected);

                var containSelected = items.Where(item => item.GetType() == selected.GetType() && item.Equals(selected)).FirstOrDefault();

                if (containSelected == null)
                {
                    itemsForRemove.Add(selected);
                }
            }

            foreach (var item in itemsForRemove)
            {
                _selectedItems.Remove(item);
            }
        }

        private void GetNodesByType(List<NodeViewData> items, AsyncObservableCollection<NodeViewData> nodes, NodeViewData selectedItem)
        {
            if (nodes == null)
                return;
            if (items == null)
            {
                items = new List<NodeViewData>();
            }
            // Takes the nodes at this level whose runtime type matches the selected entry, then
            // recurses into each child list.
            items.AddRange(nodes.Where(item => item.GetType() == selectedItem.GetType()).ToList());

            foreach (var node in nodes)
            {
                GetNodesByType(items, node.Nodes, selectedItem);
            }
        }

        private void SelectedAll(AsyncObservableCollection<NodeViewData> nodes, bool isSelected, bool isResetSelected = false)
        {
            if (nodes == null || nodes.Count == 0)
                return;

            // With reset, the list is emptied and every node in this subtree is un-highlighted
            // before the INodeCtrlA pass. Each nested reset call repeats this for its own subtree.
            if (isResetSelected)
            {
                _selectedItems.Clear();
                foreach (var node in nodes)
                {
                    node.IsMultiSelect = false;
                    SelectedAll(node.Nodes, false, true);
                }
            }

            foreach (var node in nodes)
            {
                // Only INodeCtrlA nodes are selected or deselected, but the recursion into
                // children runs for every node.
                if (node.NodeData is INodeCtrlA)
                {
                    node.IsMultiSelect = isSelected;
                    if (isSelected)
                    {
                        if (!_selectedItems.Contains(node))
                        {
                            _selectedItems.Add(node);
                        }
                    }
                    else
                    {
                        _selectedItems.Remove(node);
                    }
                }
                SelectedAll(node.Nodes, isSelected);
            }

            // The callback runs once for each non-empty collection visited, including nested and
            // reset calls.
            if (_actionRaiseSelectedNodeChanged != null)
            {
                _actionRaiseSelectedNodeChanged();
            }
        }

        public void Dispose()
        {
            // Removes the same three handler subscriptions the constructor added, so the TreeView
            // no longer drives this helper.
            _treeView.PreviewMouseLeftButtonDown -= _treeView_PreviewMouseLeftButtonDown;
            _treeView.PreviewMouseRightButtonDown -= _treeView_PreviewMouseLeftButtonDown;
            _treeView.PreviewKeyDown -= _treeView_PreviewKeyDown;
        }
    }
}
