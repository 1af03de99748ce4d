/*
 * Adapts a WPF TreeView to a view-model that owns the node collection, the selection list and a
 * dictionary of tree parameters. Initialization attaches the routed and mouse handlers, builds the
 * selection, drag-drop and navigation helpers around the same Nodes and _selectedItems instances,
 * and obtains the controller that fills the tree, optionally starting a load with the stored
 * parameters. UI events are re-raised as TreeViewEventArgs events. Check boxes follow a tri-state
 * rule: a value pushed down to children, with each parent recomputed from its direct children on
 * the way up. Initialization must run before selection, focus or Dispose, which detaches what it
 * attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Editors.Helpers;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.MarshalObjects;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.TreeViewControl.Controller;
using GARVOLIX.ViewModels.TreeViewControl.EventArgs;
using GARVOLIX.ViewModels.TreeViewControl.Helpers;
using GARVOLIX.ViewModels.TreeViewControl.State;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.TreeViewControl
{
    using Task = System.Threading.Tasks.Task;
    public abstract class TreeViewControlBaseVm : ViewModelBase, ITreeViewControlVm, IDisposable
    {
        #region private field

        /// <summary>
        /// Created lazily by GetController and released in Dispose. Subclasses may assign it to
        /// supply their own controller.
        /// </summary>
        protected ITreeController _controller;

        #endregion

        #region private property

        /// <summary>
        /// Serializes the parameter merges and the AddOrUpdate calls. Other members read and change
        /// Nodes without taking it.
        /// </summary>
        private readonly object _lockObject = new object();

        private MultiSelectionHelper _multiSelectionHelper;
        private DragDropHelper _dragDropHelper;
        private NavigationHelper _navigationHelper;
        /// <summary>
        /// The same list instance is handed to the three helpers and returned by
        /// SelectedNodeViewDatas, so changes made through any of them are seen by all.
        /// </summary>
        protected readonly List<NodeViewData> _selectedItems = new List<NodeViewData>();
        /// <summary>
        /// Built up by ApplyFilterParameters and wrapped in a new TreeCreateParameters on every
        /// refresh or GetParameter call.
        /// </summary>
        private readonly Dictionary<String, Object> _treeParameters = new Dictionary<string, object>();

        private bool _isLoadingTree;
        private TreeHelper _treeHelper = new TreeHelper();
        private TreeView _treeView;
        /// <summary>
        /// Set while a single node is added or updated, so TreeView selection changes caused by
        /// that update are not forwarded to SelectedNodeChanged.
        /// </summary>
        private bool _isDisableEventSelectedItemChanged;

        private Visibility _visibilityCheckBoxes = Visibility.Collapsed;
        private Visibility _visibilityRadioButtons = Visibility.Collapsed;
        private Visibility _visibilityIcons = Visibility.Visible;
        private Visibility _visibilityFilterPanel = Visibility.Collapsed;
        private Visibility _visibilitySelectAllPanel = Visibility.Collapsed;
        private bool _isCheckValidation;
        private string _error;

        #endregion

        #region abstract property

        protected abstract ModuleBase Module { get; }

        #endregion

        /// <summary>
        /// Raises a change notification only when the value actually changes. BeginUpdate and
        /// EndUpdate toggle it.
        /// </summary>
        public bool IsLoadingTree
        {
            get { return _isLoadingTree; }
            set
            {
                if (_isLoadingTree == value)
                    return;
                _isLoadingTree = value;
                RaisePropertyChanged("IsLoadingTree");
            }
        }
        #region events

        /// <summary>
        /// Forwards only left-button double clicks whose source is the TreeView and whose selected
        /// item is a node. The event is marked handled in every case, so handlers further along the
        /// route never see any double click on the tree.
        /// </summary>
        private void TreeViewItem_PreviewMouseDoubleClick(object sender, RoutedEventArgs e)
        {
            if (MouseDoubleClick != null
                && e is System.Windows.Input.MouseButtonEventArgs
                && ((System.Windows.Input.MouseButtonEventArgs)e).ChangedButton == System.Windows.Input.MouseButton.Left)
            {
                if (e.Source is TreeView && ((TreeView)e.Source).SelectedItem is NodeViewData)
                {
                    var item = ((TreeView)e.Source).SelectedItem as NodeViewData;
                    MouseDoubleClick(new TreeViewEventArgs(item));
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// The Expanded event bubbles up from the TreeViewItem, which is its OriginalSource. The
        /// item's Header is expected to be the bound NodeViewData.
        /// </summary>
        private void TreeView_ExpandedEvent(object sender, RoutedEventArgs e)
        {
            var item = e.OriginalSource as TreeViewItem;
            if (Expand != null && item != null)
            {
                Expand(new TreeViewEventArgs((NodeViewData)item.Header));
            }
        }

        /// <summary>
        /// Virtual so derived view-models can change how collapse is reported. It uses the same
        /// Header cast as expansion.
        /// </summary>
        protected virtual void TreeView_CollapsedEvent(object sender, RoutedEventArgs e)
        {
            var item = e.OriginalSource as TreeViewItem;
            if (Collapse != null && item != null)
            {
                Collapse(new TreeViewEventArgs((NodeViewData)item.Header));
            }
        }

        /// <summary>
        /// When the selection is cleared, NewValue is null, and subscribers receive args carrying a
        /// null node.
        /// </summary>
        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!_isDisableEventSelectedItemChanged)
            {
                if (SelectedNodeChanged != null)
                {
                    SelectedNodeChanged(new TreeViewEventArgs((NodeViewData)e.NewValue));
                }
            }
        }

        /// <summary>
        /// Subscribers are notified only when TreeHelper resolves the click to a node, so clicks on
        /// empty tree space are ignored.
        /// </summary>
        private void TreeView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            NodeViewData data = TreeHelper.GetNodeViewData(e);
            if (data != null)
            {
                if (PreviewMouseLeftButtonDown != null)
                {
                    PreviewMouseLeftButtonDown(new TreeViewEventArgs(data));
                }
            }
        }

        /// <summary>
        /// Re-raises the controller's refresh-end notification with this view-model as the sender.
        /// </summary>
        private void TreeController_OnRefreshEnd(object sender, System.EventArgs e)
        {
            if (OnRefreshEnd != null)
            {
                OnRefreshEnd(this, System.EventArgs.Empty);
            }
        }

        #endregion

        /// <summary>
        /// The filter view-model gets a back-reference to this instance. Trees start read-only.
        /// </summary>
        protected TreeViewControlBaseVm(bool enableContextMenu = true)
        {
            _filterVm = new TreeViewFilterControlVm(this);
            IsReadOnly = true;
            EnableContextMenu = enableContextMenu;
        }

        public bool EnableContextMenu { get; set; }

        /// <summary>
        /// The helpers are built before the controller is fetched, so they hold the same Nodes
        /// collection that the refresh fills. The refresh task is not awaited, so the rest of this
        /// method runs while loading may still be in progress.
        /// </summary>
        public void Initialization(TreeView treeView, bool isNeedLoad = true, Visibility visibilityFilterPanel = Visibility.Collapsed)
        {
            _treeView = treeView;
            // Background is read once here, so changing it afterwards does not reach the TreeView.
            _treeView.Background = Background;
            _multiSelectionHelper = new MultiSelectionHelper(treeView, Nodes, _selectedItems, RaiseSelectedNodeChanged);
            _dragDropHelper = new DragDropHelper(treeView, _selectedItems);
            _navigationHelper = new NavigationHelper(treeView, Nodes, _selectedItems);

            treeView.AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(TreeView_ExpandedEvent));
            treeView.AddHandler(TreeViewItem.CollapsedEvent, new RoutedEventHandler(TreeView_CollapsedEvent));
            treeView.AddHandler(Control.PreviewMouseDoubleClickEvent, new RoutedEventHandler(TreeViewItem_PreviewMouseDoubleClick));
            treeView.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(TreeView_PreviewMouseLeftButtonDown);
            treeView.SelectedItemChanged += TreeView_SelectedItemChanged;

            TreeController = GetController();
            TreeController.OnRefreshEnd += TreeController_OnRefreshEnd;
            if (isNeedLoad)
            {
                TreeController.RefreshAsync(new TreeCreateParameters(_treeParameters));
            }

            VisibilityFilterPanel = visibilityFilterPanel;


            if (Initializated != null)
            {
                Initializated(this, new System.EventArgs());
            }
            // Reset on every initialization and recomputed only when radio buttons are shown.
            CheckedNodeParentIndex = 0;
            if (VisibilityRadioButtons == Visibility.Visible)
            {
                CalculateCheckedNodeParentIndex();
            }
        }

        /// <summary>
        /// Examines only the direct children of top-level nodes. Every matching top node is
        /// selected in turn and the last one wins. Example: checked children under top nodes 1 and
        /// 3 select node 1, then node 3, and leave the index at 3.
        /// </summary>
        private void CalculateCheckedNodeParentIndex()
        {
            var lstnodes = Nodes.Where(node => node.Nodes.Any(dNode => dNode.IsChecked == true));
            foreach (var item in lstnodes)
            {
                this.SetSelectedNode(item.NodeData);
                CheckedNodeParentIndex = Nodes.IndexOf(item);
            }
        }

        public int CheckedNodeParentIndex { get; set; }

        /// <summary>
        /// Treats the first entry of the shared selection list as the primary selection, or null
        /// when nothing is selected.
        /// </summary>
        public NodeViewData SelectedNodeViewData
        {
            get
            {
                if (SelectedNodeViewDatas != null && SelectedNodeViewDatas.Count > 0)
                {
                    return SelectedNodeViewDatas[0];
                }
                return null;
            }
        }

        public ItemData SelectedNodeData
        {
            get
            {
                if (SelectedNodeViewData != null)
                {
                    return SelectedNodeViewData.NodeData;
                }
                return null;
            }
        }

        /// <summary>
        /// Merges into the stored parameters. Existing keys are overwritten and new ones added;
        /// nothing is ever removed. Example: stored {a:1} merged with {a:2, b:3} becomes {a:2,
        /// b:3}.
        /// </summary>
        public virtual void ApplyFilterParameters(Dictionary<string, Object> treeParameters)
        {
            lock (_lockObject)
            {
                foreach (var kvp in treeParameters)
                {
                    if (_treeParameters.ContainsKey(kvp.Key))
                    {
                        _treeParameters[kvp.Key] = kvp.Value;
                    }
                    else
                    {
                        _treeParameters.Add(kvp.Key, kvp.Value);
                    }
                }
            }
        }
        /// <summary>
        /// Works the opposite way to ApplyFilterParameters. It writes every stored parameter into
        /// the caller's dictionary, overwriting that caller's values for matching keys.
        /// </summary>
        public virtual void ApplyTreeParameters(Dictionary<string, Object> treeParameters)
        {
            lock (_lockObject)
            {
                foreach (var kvp in _treeParameters)
                {
                    if (treeParameters.ContainsKey(kvp.Key))
                    {
                        treeParameters[kvp.Key] = kvp.Value;
                    }
                    else
                    {
                        treeParameters.Add(kvp.Key, kvp.Value);
                    }
                }
            }
        }

        public ITreeController TreeController { get; private set; }

        public List<NodeViewData> SelectedNodeViewDatas
        {
            get
            {
                return _selectedItems;
            }
        }

        /// <summary>
        /// Builds a fresh TreeCreateParameters from the current dictionary on each call, so it
        /// reflects the latest merge.
        /// </summary>
        public T GetParameter<T>(String key)
        {
            var tp = new TreeCreateParameters(_treeParameters);
            return tp.GetParameter<T>(key);
        }

        /// <summary>
        /// Reads the TreeView passed to Initialization, which therefore must have run first.
        /// </summary>
        public bool IsFocused
        {
            get
            {
                return _treeView.IsFocused;
            }
        }

        private AsyncObservableCollection<NodeViewData> _nodes;

        /// <summary>
        /// Created on first access and kept for the object's lifetime, because the helpers keep a
        /// reference to this exact instance.
        /// </summary>
        public AsyncObservableCollection<NodeViewData> Nodes
        {
            get { return _nodes ?? (_nodes = new AsyncObservableCollection<NodeViewData>()); }
        }

        /// <summary>
        /// Delegates the merge of a batch to TreeHelper under the lock, then re-evaluates HasError
        /// for bindings.
        /// </summary>
        public void AddOrUpdate(IList<NodeViewData> nodes)
        {
            lock (_lockObject)
            {
                _treeHelper.AddOrUpdate(Nodes, nodes, true);

                RaisePropertyChanged("HasError");
            }
        }

        /// <summary>
        /// The try/finally restores selection forwarding even when the update throws. HasNodes is
        /// also refreshed because one added node can turn a placeholder-only tree into a populated
        /// one.
        /// </summary>
        public void AddOrUpdate(NodeViewData nodeViewData)
        {
            lock (_lockObject)
            {
                try
                {
                    _isDisableEventSelectedItemChanged = true;
                    if (_treeHelper != null)
                    {
                        _treeHelper.AddOrUpdate(Nodes, nodeViewData, true);
                    }
                }
                finally
                {
                    _isDisableEventSelectedItemChanged = false;
                }
                RaisePropertyChanged("HasError");
                RaisePropertyChanged("HasNodes");
            }
        }

        /// <summary>
        /// Looks the node up in the current tree by its NodeData, so a different instance carrying
        /// the same data still removes the live node. A node that is not found is ignored.
        /// </summary>
        public void RemoveNode(NodeViewData nodeViewData, bool isRemoveIfEmpty = false)
        {
            if (nodeViewData == null)
            {
                return;
            }
            var item = TreeHelper.GetNodeByData(Nodes, nodeViewData.NodeData);
            if (item == null)
            {
                return;
            }
            if (item.Parent == null)
            {
                Nodes.Remove(item);
            }
            else
            {
                // The parent is resolved again by data so the live parent is changed. The node's
                // own Parent reference is used only when that lookup fails.
                var parentItem = TreeHelper.GetNodeByData(Nodes, item.Parent.NodeData);
                if (parentItem != null)
                {
                    parentItem.Nodes.Remove(item);
                }
                else
                {
                    item.Parent.Nodes.Remove(item);
                }
            }
            // With isRemoveIfEmpty, ancestors left without children are removed as well.
            if (isRemoveIfEmpty)
            {
                RemoveParentNodeIfEmpty(this, item);
            }
            // Keeps the shared selection list from holding a node that is no longer in the tree.
            if (_selectedItems.Contains(item))
            {
                _selectedItems.Remove(item);
            }
            RaisePropertyChanged("HasError");
        }

        #region public events

        public event TreeViewEventHandler SelectedNodeChanged;

        public event TreeViewEventHandler Expand;

        public event TreeViewEventHandler Collapse;

        public event TreeViewEventHandler MouseDoubleClick;

        public event TreeViewEventHandler PreviewMouseLeftButtonDown;

        public event System.EventHandler OnRefreshEnd;

        public event System.EventHandler Initializated;

        #endregion

        /// <summary>
        /// Returns the live collection, not a copy, so callers' changes affect the tree directly.
        /// </summary>
        public AsyncObservableCollection<NodeViewData> GetTopNodes()
        {
            return Nodes;
        }

        /// <summary>
        /// Empties the tree and the filter text. The selection list is left unchanged.
        /// </summary>
        public void Clear()
        {
            if (Nodes != null)
            {
                Nodes.Clear();
            }
            if (_filterVm != null)
            {
                _filterVm.FilterValue = string.Empty;
            }
        }

        public void BeginUpdate()
        {
            IsLoadingTree = true;
        }

        public void EndUpdate()
        {
            IsLoadingTree = false;
        }

        /// <summary>
        /// Clears before reloading with the stored parameters. The controller comes from
        /// GetController, so an override that returns null makes this only a clear.
        /// </summary>
        public void RefreshSync()
        {
            Clear();
            var ctrl = GetController();
            if (ctrl != null)
            {
                var createParameters = new TreeCreateParameters(_treeParameters);
                ctrl.RefreshSync(createParameters);
            }
        }

        public Task RefreshAsync()
        {
            var createParameters = new TreeCreateParameters(_treeParameters);
            return RefreshAsync(createParameters);
        }

        /// <summary>
        /// Returns null instead of a task when no controller is available.
        /// </summary>
        public Task RefreshAsync(TreeCreateParameters parameters)
        {
            Clear();
            var ctrl = GetController();
            if (ctrl != null)
            {
                return ctrl.RefreshAsync(parameters);
            }
            return null;
        }

        public void RefreshSync(ItemData itemData)
        {
            Clear();
            var ctrl = GetController();
            if (ctrl != null)
            {
                var createParameters = new TreeCreateParameters(_treeParameters);
                ctrl.RefreshSync(itemData, createParameters);
            }
        }

        public Task RefreshAsync(ItemData itemData)
        {
            var ctrl = GetController();
            if (ctrl != null)
            {
                var createParameters = new TreeCreateParameters(_treeParameters);
                return ctrl.RefreshAsync(itemData, createParameters);
            }
            return null;
        }

        /// <summary>
        /// A no-op until Initialization has created the selection helper.
        /// </summary>
        public void RefreshSelection()
        {
            if (_multiSelectionHelper != null)
            {
                _multiSelectionHelper.RefreshSelection();
            }
        }

        public bool IsReadOnly { get; set; }

        /// <summary>
        /// A lone placeholder node (FakeNodeData or NotDataNodeData) counts as empty. Example:
        /// [placeholder] gives false, and [placeholder, real] gives true.
        /// </summary>
        public bool HasNodes
        {
            get
            {
                if (Nodes.Count == 1 && (Nodes[0].NodeData is FakeNodeData || Nodes[0].NodeData is NotDataNodeData))
                {
                    return false;
                }
                return Nodes.Count > 0;
            }
        }

        /// <summary>
        /// Only reports an error while validation is enabled. An empty tree sets Error to the
        /// resource message as a side effect of reading this property.
        /// </summary>
        public bool HasError
        {
            get
            {
                if (!IsCheckValidation)
                {
                    return false;
                }

                var res = Nodes.Count == 0;
                if (res)
                {
                    Error = Resources.TreeViewControlBaseVm_ListCanNotBeEmpty;
                }
                return res;
            }
        }

        public bool IsCheckValidation
        {
            get { return _isCheckValidation; }
            set
            {
                _isCheckValidation = value;
                RaisePropertyChanged("IsValidation");
            }
        }

        public string Error
        {
            get { return _error; }
            set
            {
                _error = value;
                RaisePropertyChanged("Error");
            }
        }

        private bool _isAddNotDataNode;
        public bool IsAddNotDataNode 
        {
            get { return _isAddNotDataNode; }
            set
            {
                _isAddNotDataNode = value;
                RaisePropertyChanged("IsAddNotDataNode");
            }
        }

        /// <summary>
        /// Collects every node in the whole tree whose NodeData is a T, in depth-first pre-order.
        /// </summary>
        public List<NodeViewData> GetNodes<T>()
        {
            var result = new List<NodeViewData>();
            GetNodesByInterface<T>(result, Nodes.ToList());
            return result;
        }

        public Visibility VisibilityCheckBoxes
        {
            get
            {
                return _visibilityCheckBoxes;
            }
            set
            {
                _visibilityCheckBoxes = value;
                RaisePropertyChanged("VisibilityCheckBoxes");
            }
        }
        public Visibility VisibilityRadioButtons
        {
            get
            {
                return _visibilityRadioButtons;
            }
            set
            {
                _visibilityRadioButtons = value;
                RaisePropertyChanged("VisibilityRadioButtons");
            }
        }
        public Visibility VisibilityIcons
        {
            get
            {
                return _visibilityIcons;
            }
            set
            {
                _visibilityIcons = value;
                RaisePropertyChanged("VisibilityIcons");
            }
        }
        public Visibility VisibilityFilterPanel
        {
            get
            {
                return _visibilityFilterPanel;
            }
            set
            {
                _visibilityFilterPanel = value;
                RaisePropertyChanged("VisibilityFilterPanel");
            }
        }

        public Visibility VisibilitySelectAllPanel
        {
            get
            {
                return _visibilitySelectAllPanel;
            }
            set
            {
                _visibilitySelectAllPanel = value;
                RaisePropertyChanged("VisibilitySelectAllPanel");
            }
        }

        /// <summary>
        /// Reading recomputes the parents' states through GetAllChecked. Writing pushes the value
        /// down every top-level subtree.
        /// </summary>
        public bool? IsSelectAllChecked 
        {
            get
            {
                return GetAllChecked();
            }
            set
            {
                SetAllChecked(value);
                RaisePropertyChanged("IsSelectAllChecked");
            }
        }

        #region ICustomSaveRestore

        /// <summary>
        /// The memento is built from the current Nodes. LoadState restores only IsChecked, for
        /// nodes still found by their data.
        /// </summary>
        public TreeViewMemento SaveState()
        {
            return new TreeViewMemento(Nodes);
        }

        public void LoadState(TreeViewMemento state)
        {
            if (state == null)
            {
                return;
            }
            LoadStateInternal(state.Nodes);
        }

        #endregion

        #region filter control

        private ITreeViewFilterControlVm _filterVm;

        public ITreeViewFilterControlVm FilterVm
        {
            get { return _filterVm; }
        }

        #endregion

        #region command

        private DelegateCommand<object> _checkedNodeCommand;
        /// <summary>
        /// Created once on first access. The command parameter is the node whose check box was
        /// toggled.
        /// </summary>
        public DelegateCommand<object> CheckedNodeCommand
        {
            get { return _checkedNodeCommand ?? (_checkedNodeCommand = new DelegateCommand<object>(CheckedNodeInternal, true)); }
        }

        #endregion

        #region CheckNode

        public void CheckNode(Object nodeView)
        {
            CheckedNodeInternal(nodeView);
        }

        /// <summary>
        /// Re-applies the node's current IsChecked, already changed by the binding, so the value
        /// spreads to its children and the parents are recomputed. The select-all box is then
        /// refreshed.
        /// </summary>
        protected virtual void CheckedNodeInternal(object nodeView)
        {
            var node = nodeView as NodeViewData;
            if (node == null)
            {
                return;
            }
            SetIsChecked(node, node.IsChecked);
            RaisePropertyChanged("IsSelectAllChecked");
        }

        #endregion

        #region CheckParentState

        /// <summary>
        /// A parent takes its children's common value, or null as soon as two children differ.
        /// Example: [true, true] gives true and [true, false] gives null. Only parents are
        /// verified, so the list is never empty here.
        /// </summary>
        private void VerifyCheckState(NodeViewData data)
        {
            bool? state = null;
            for (int i = 0; i < data.Nodes.Count; ++i)
            {
                bool? current = data.Nodes[i].IsChecked;
                if (i == 0)
                    state = current;
                else if (state != current)
                {
                    state = null;
                    break;
                }
            }
            // Children are not touched, because their values produced this state. Parents are
            // still updated, so the recomputation climbs to the root.
            SetIsChecked(data, state, false, true);
        }

        #endregion

        #region ExpandAll

        private DelegateCommand _expandAllCommand;
        public DelegateCommand ExpandAllCommand
        {
            get { return _expandAllCommand ?? (_expandAllCommand = new DelegateCommand(ExpandAllInternal, CanExpandAllInternal, true)); }
        }

        /// <summary>
        /// Enabled while any top-level node reports something other than Opened. The collapse
        /// command mirrors this with Closed.
        /// </summary>
        private bool CanExpandAllInternal()
        {
            return Nodes.Any(node => (node.CheckExpanded() != NodeViewData.Expanding.Opened));
        }

        private void ExpandAllInternal()
        {
            Nodes.ForEach(ExpandNodes);
        }

        #endregion

        #region CollapseAll

        private DelegateCommand _collapseAllCommand;
        public DelegateCommand CollapseAllCommand
        {
            get { return _collapseAllCommand ?? (_collapseAllCommand = new DelegateCommand(CollapseAllInternal, CanCollapseAllInternal, true)); }
        }

        private bool CanCollapseAllInternal()
        {
            return Nodes.Any(node => (node.CheckExpanded() != NodeViewData.Expanding.Closed));
        }

        private void CollapseAllInternal()
        {
            Nodes.ForEach(CollapseNodes);
        }

        #endregion

        #region Set Selection

        /// <summary>
        /// A visible filter is cleared first so the target can be found in the unfiltered tree.
        /// Nodes that are not found, or are lazy-load placeholders, are ignored.
        /// </summary>
        public void SetSelectedNode(ItemData data)
        {
            if (_visibilityFilterPanel == Visibility.Visible)
            {
                _filterVm.FilterValue = "";
            }
            var node = TreeHelper.GetNodeByData(Nodes, data);
            if (node == null || node is NodeViewDataFakeLoad)
            {
                return;
            }

            // The ancestors come back nearest-first and are reversed so expansion starts at the
            // root. Each one is looked up again by data so the live node is expanded.
            var hierarchy = GetHierarchyForNode(node);
            hierarchy.Reverse();

            foreach (var h in hierarchy)
            {
                var item = TreeHelper.GetNodeByData(Nodes, h.NodeData);
                item.IsExpanded = true;
            }
            // Needs the selection helper from Initialization. The event is then raised directly
            // with the target node.
            _multiSelectionHelper.SetSelectionItem(node);
            if (SelectedNodeChanged != null)
            {
                SelectedNodeChanged(new TreeViewEventArgs(node));
            }
        }

        /// <summary>
        /// The node itself is always expanded. Recursion stops when its first child is a lazy-load
        /// placeholder, so children not yet loaded are not expanded.
        /// </summary>
        public void ExpandNodes(NodeViewData node)
        {
            node.IsExpanded = true;
            var firstNode = node.Nodes.FirstOrDefault();
            if (firstNode != null && !(firstNode is NodeViewDataFakeLoad))
            {
                node.Nodes.ForEach(ExpandNodes);
            }
        }

        public void ExpandNodes(ItemData data)
        {
            var node = TreeHelper.GetNodeByData(Nodes, data);
            if (node == null)
            {
                return;
            }
            ExpandNodes(node);
        }

        /// <summary>
        /// Collapses the descendants before the node itself. The null guard lets the ItemData
        /// overload pass a node it failed to find.
        /// </summary>
        public void CollapseNodes(NodeViewData node)
        {
            if (node == null)
            {
                return;
            }
            node.Nodes.ForEach(CollapseNodes);
            node.IsExpanded = false;
        }

        public void CollapseNodes(ItemData data)
        {
            var node = TreeHelper.GetNodeByData(Nodes, data);
            CollapseNodes(node);
        }

        /// <summary>
        /// Children are updated with updateParent false, so only the starting node triggers the
        /// upward recomputation. A null value is not pushed down. Example: checking the last
        /// unchecked child of P makes P true, and then P's parent is verified.
        /// </summary>
        public void SetIsChecked(NodeViewData nodeViewData, bool? value, bool updateChildren = true, bool updateParent = true)
        {
            nodeViewData.IsChecked = value;
            if (updateChildren && value.HasValue)
            {
                nodeViewData.Nodes.ForEach(c => SetIsChecked(c, value, true, false));
            }

            if (updateParent && nodeViewData.Parent != null)
            {
                // The parent is resolved by data, so the live instance is recomputed.
                var result = TreeHelper.GetNodeByData(Nodes, nodeViewData.Parent.NodeData);
                if (result != null)
                {
                    VerifyCheckState(result);
                }
            }
        }

        /// <summary>
        /// When no brush is assigned, a fixed default colour is returned.
        /// </summary>
        public Brush HoverBackground
        {
            get
            {
                return _hoverBackground ?? Color.FromRgb(254, 255, 208).ToSolidColorBrush();
            }
            set
            {
                _hoverBackground = value;
            }
        }

        public Brush SelectionBackground
        {
            get
            {
                return _selectionBackground ?? Color.FromRgb(252, 254, 160).ToSolidColorBrush();
            }
            set
            {
                _selectionBackground = value;
            }
        }

        public Brush Background
        {
            get
            {
                return _backGround ?? Brushes.White;
            }
            set
            {
                _backGround = value;
            }
        }

        #endregion

        /// <summary>
        /// Virtual, and its default creates the controller from the abstract Module on first use
        /// and reuses it afterwards.
        /// </summary>
        protected virtual ITreeController GetController()
        {
            return _controller ?? (_controller = new TreeController(this, Module));
        }

        #region

        /// <summary>
        /// Depth-first pre-order: each node is tested before its descendants, and children are
        /// visited only when HasItems is set.
        /// </summary>
        private void GetNodesByInterface<T>(List<NodeViewData> result, List<NodeViewData> nodes)
        {
            foreach (var nodeViewData in nodes)
            {
                if ((nodeViewData.NodeData is T))
                {
                    result.Add(nodeViewData);
                }
                if (nodeViewData.HasItems)
                {
                    GetNodesByInterface<T>(result, nodeViewData.Nodes.ToList());
                }
            }
        }

        #endregion

        #region get nodes

        /// <summary>
        /// The getter also writes IsChecked on every top node that has children, recomputed from
        /// its direct children, before it summarises the top level. Reading IsSelectAllChecked
        /// therefore changes node state. A top node with no children keeps its own state. An empty
        /// tree reports false, not null.
        /// </summary>
        private bool? GetAllChecked()
        {
            if (Nodes != null && Nodes.Count > 0)
            {
                foreach (var item in Nodes)
                {
                    if (item.Nodes.Count == 0)
                    {
                        continue;
                    }
                    var some = item.Nodes.All(node => node.IsChecked == true);
                    var none = item.Nodes.All(node => node.IsChecked == false);

                    // Example: children [true, true] give true, [false, false] give false, and
                    // [true, false] give null.
                    bool? nullValue = some || none ? some : (bool?)null;

                    if (nullValue == true)
                    {
                        item.IsChecked = true;
                    }
                    else if (nullValue == false)
                    {
                        item.IsChecked = false;
                    }
                    else
                    {
                        item.IsChecked = null;
                    }
                }

                // Summarizes the top level the same way. Example: [true, null] gives null, and
                // [true, true] gives true.
                var nSome = Nodes.All(node => node.IsChecked == true);
                var nNone = Nodes.All(node => node.IsChecked == false);

                bool? nNullValue = nSome || nNone ? nSome : (bool?)null;

                return nNullValue;
            }
            return false;
        }

        /// <summary>
        /// Does nothing on an empty tree. Each top node spreads the value to its descendants.
        /// </summary>
        public void SetAllChecked(bool? value)
        {
            if (Nodes != null && Nodes.Count > 0)
            {
                foreach (var item in Nodes)
                {
                    SetIsChecked(item, value, true);
                }
            }
        }

        /// <summary>
        /// Matches each saved node to a live node by NodeData anywhere in the tree. A saved node
        /// with no match is skipped together with its saved subtree.
        /// </summary>
        private void LoadStateInternal(List<NodeViewData> stateNodes)
        {
            foreach (NodeViewData stateNode in stateNodes)
            {
                NodeViewData node = TreeHelper.GetNodeByData(Nodes, stateNode.NodeData);
                if (node != null)
                {
                    node.IsChecked = stateNode.IsChecked;
                    LoadStateInternal(stateNode.Nodes.ToList());
                }
            }
        }

        /// <summary>
        /// Walks upward from a removed node, removing each ancestor whose live instance has no
        /// children left. Example: removing B's only child removes B, then A if B was A's only
        /// child.
        /// </summary>
        private void RemoveParentNodeIfEmpty(ITreeViewControlVm source, NodeViewData node)
        {
            if (node.Parent != null)
            {
                var parentNode = TreeHelper.GetNodeByData(Nodes, node.Parent.NodeData);
                if (parentNode != null && parentNode.Nodes.Count == 0)
                {
                    source.RemoveNode(node.Parent, true);
                    RemoveParentNodeIfEmpty(source, node.Parent);
                }
            }
        }

        /// <summary>
        /// Collects the ancestors nearest-first, without the node itself. Example: C under B under
        /// A gives [B, A].
        /// </summary>
        private List<NodeViewData> GetHierarchyForNode(NodeViewData node, List<NodeViewData> result = null)
        {
            if (result == null)
            {
                result = new List<NodeViewData>();
            }
            if (node == null || node is NodeViewDataFakeLoad)
            {
                return result;
            }
            if (node.Parent != null)
            {
                result.Add(node.Parent);
                GetHierarchyForNode(node.Parent, result);
            }
            return result;
        }

        #endregion

        /// <summary>
        /// Passed to the selection helper as its callback. It refreshes the three selection
        /// properties and then reports the first selected node.
        /// </summary>
        private void RaiseSelectedNodeChanged()
        {
            RaisePropertiesChanged(() => SelectedNodeViewDatas, () => SelectedNodeViewData, () => SelectedNodeData);
            if (SelectedNodeChanged != null)
            {
                var mArgs = new TreeViewEventArgs(SelectedNodeViewData);
                SelectedNodeChanged(mArgs);
            }
        }

        #region dispose

        /// <summary>
        /// Expects Initialization to have set _treeView and created the node collection. Handlers
        /// are removed with new delegate instances, which still match because delegates compare
        /// equal by target and method.
        /// </summary>
        public void Dispose()
        {
            _selectedItems.Clear();
            _nodes.Clear();
            _treeParameters.Clear();

            _treeView.RemoveHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(TreeView_ExpandedEvent));
            _treeView.RemoveHandler(TreeViewItem.CollapsedEvent, new RoutedEventHandler(TreeView_CollapsedEvent));
            _treeView.RemoveHandler(Control.PreviewMouseDoubleClickEvent, new RoutedEventHandler(TreeViewItem_PreviewMouseDoubleClick));
            _treeView.PreviewMouseLeftButtonDown -= new MouseButtonEventHandler(TreeView_PreviewMouseLeftButtonDown);
            _treeView.SelectedItemChanged -= TreeView_SelectedItemChanged;

            // The refresh handler is detached before the controller is disposed, so it cannot fire
            // during disposal.
            if (_controller != null)
            {
                _controller.OnRefreshEnd -= TreeController_OnRefreshEnd;
                _controller.Dispose();
                _controller = null;
            }
            if (_multiSelectionHelper != null)
            {
                _multiSelectionHelper.Dispose();
                _multiSelectionHelper = null;
            }
            if (_dragDropHelper != null)
            {
                _dragDropHelper.Dispose();
                _dragDropHelper = null;
            }
            if (_navigationHelper != null)
            {
                _navigationHelper.Dispose();
                _navigationHelper = null;
            }
            
            _filterVm = null;
            _treeHelper = null;
            GC.Collect();
        }

        #endregion

        /// <summary>
        /// Optional overrides for the colour properties. When left null, the getters return fixed
        /// defaults.
        /// </summary>
        private Brush _backGround;
        private Brush _selectionBackground;
        private Brush _hoverBackground;
    }
}
